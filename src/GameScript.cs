/*
 * Runs one puzzle level. It reads the selected section and level from saved progress, builds a
 * 35-cell staggered grid of Soil objects from the level's JSON, and links each cell to its
 * neighbours. After every rotation it re-evaluates water flow. CheckLogic clears water and
 * pollution, re-floods from the cells that kept water, and passes water through paired door cells.
 * It then decides win or loss from watered, unpolluted end cells, the move budget and an optional
 * per-second timer. completeGame stops the timer, updates and saves progress, reports analytics
 * and hands the result to UIGamePlay; after it runs, CheckLogic does nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameScript : Singleton<GameScript>
{
    public Transform SoilRoot;

    public GameObject[] soilPrefab;

    /// <summary>
    /// Indexed by grid position 0 to 34, including the inactive placeholders, so neighbour
    /// arithmetic on indices maps straight onto list entries.
    /// </summary>
    private List<Soil> soilList;

    public bool isGameOver;

    private int m_rotateCount;

    /// <summary>
    /// Reset to true at the start of every CheckLogic pass. If StopFan is not called during that
    /// pass, every soil's fan is stopped at its end.
    /// </summary>
    private bool stopFan = true;

    private bool m_pause;

    /// <summary>
    /// Number of end cells in the level, counted once in Awake; all of them must be watered for a
    /// win.
    /// </summary>
    private int sproutCount;

    private int m_selectedLevel;

    private int m_currentSectionID;

    private UIGamePlay m_uiGamePlay;

    private UserProgress m_userProgress;

    private GameLevelProperty m_levelData;

    private GameTimer m_timer;

    public int RotateCount
    {
        get
        {
            return this.m_rotateCount;
        }
        set
        {
            this.m_rotateCount = value;
            // Clamped at zero so rotations made after the budget is spent never drive it negative.
            if (this.m_rotateCount < 0)
            {
                this.m_rotateCount = 0;
            }
        }
    }

    public bool HasRotateCount { get; private set; }

    public bool HasTimeRequire { get; private set; }

    public int Rotated { get; set; }

    public int TimeRequire { get; set; }

    public bool Pause
    {
        get
        {
            return this.m_pause;
        }
        set
        {
            this.m_pause = value;
            // StartTimer resets the timer's start time, so resuming restarts a full second rather
            // than finishing the interrupted one.
            if (this.m_timer != null)
            {
                if (this.m_pause)
                {
                    this.m_timer.StopTimer();
                }
                else
                {
                    this.m_timer.StartTimer();
                }
            }
        }
    }

    private void Awake()
    {
        this.m_uiGamePlay = base.GetComponent<UIGamePlay>();
        this.m_userProgress = Singleton<DataLoader>.Instance.UserProgress;
        this.Rotated = 0;
        this.m_selectedLevel = this.m_userProgress.LevelIDSelected;
        this.m_currentSectionID = this.m_userProgress.SectionIDCurrent;
        // Level data must be loaded before initLevel, which reads every cell and the turn and time
        // limits from it.
        this.LoadLevelData();
        this.initLevel(this.m_selectedLevel);
        this.sproutCount = this.soilList.Where((Soil x) => x.isEnd).Count<Soil>();
        this.m_uiGamePlay.Init(this, this.m_currentSectionID, this.m_selectedLevel);
    }

    private void Start()
    {
        // The first water evaluation runs 0.1 s after Start, through WaitAndDo, rather than inside
        // Awake.
        base.StartCoroutine(this.WaitAndDo(this.CheckLogic));
    }

    private IEnumerator WaitAndDo(Action callback)
    {
        yield return new WaitForSeconds(0.1f);
        if (callback != null)
        {
            callback();
        }
        yield break;
    }

    private void LoadLevelData()
    {
        Debug.Log(string.Concat(new object[]
        {
            "GAMESCRIPT: Load Data: section: ",
            this.m_currentSectionID,
            ", level: ",
            this.m_selectedLevel
        }));
        // For section 2, level 5 this builds "level/lv2_5". If no such asset exists, textAsset is
        // null and reading its text throws.
        string path = string.Format("level/lv{0}_{1}", this.m_currentSectionID, this.m_selectedLevel);
        Debug.Log("GAMESCRIPT: Load Data: file name:" + path);
        TextAsset textAsset = Resources.Load<TextAsset>(path);
        this.m_levelData = JsonUtility.FromJson<GameLevelProperty>(textAsset.text);
    }

    private void initLevel(int level)
    {
        this.isGameOver = false;
        this.RotateCount = this.m_levelData.turn;
        // A turn or time value of zero or less in the level data disables that limit.
        this.HasRotateCount = (this.RotateCount > 0);
        this.TimeRequire = this.m_levelData.time;
        this.HasTimeRequire = (this.TimeRequire > 0);
        if (this.HasTimeRequire)
        {
            // The timer component is created only for timed levels; otherwise m_timer stays null
            // and Pause and completeGame skip it.
            this.m_timer = base.gameObject.AddComponent<GameTimer>();
            this.m_timer.OnSecondTimer += this.OnTimerAction;
            this.m_timer.StartTimer();
            this.m_uiGamePlay.SetTargetLabel(string.Format(Localizator.Get("time_left"), this.TimeRequire));
        }
        // column runs 0..4 alongside i and always equals i % 5.
        int column = 0;
        this.soilList = new List<Soil>();
        for (int i = 0; i < 35; i++)
        {
            // Cells 31 and 33 are never built from level data. They get an inactive placeholder so
            // the list still has 35 entries in grid order.
            if (i != 31 && i != 33)
            {
                int id = this.getSoilID(i);
                GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.getSoilPrefabById(id));
                gameObject.name = gameObject.name + "_" + i.ToString();
                RectTransform rectTransform = (RectTransform)gameObject.transform;
                rectTransform.SetParent(this.SoilRoot, false);
                // Columns sit 115 units apart from x = -230, and rows 131 apart from y = 370, with
                // odd columns dropped by 65. For example, i = 8 is row 1, column 3: x = 115, y =
                // 370 - 131 - 65 = 174.
                float x = -230f + 115f * (i % 5);
                float y = (column % 2 != 0) ? (370 - 131 * (i / 5) - 65) : (370 - 131 * (i / 5));
                rectTransform.anchoredPosition = new Vector2(x, y);
                Soil soil = gameObject.GetComponent<Soil>();
                // Soil ID 0 marks an empty cell: it is initialised with the third argument true
                // and deactivated below, but still added to the list.
                soil.Init(this.m_uiGamePlay, i, id == 0);
                // Only soil ID 1 cells read the end flag from level data here.
                if (id == 1)
                {
                    soil.IsEnd = this.isEndSoil(i);
                }
                if (id > 0)
                {
                    soil.polutionID = this.getPolutionID(i);
                    soil.purifierID = this.getPurifierID(i);
                    soil.SetPurifierColor(this.getPurifierID(i));
                    soil.SetPolutionColor(this.getPolutionID(i));
                }
                soil.HasPurifier = this.soilHasPurifier(i);
                soil.HasPolution = this.soilHasPolution(i);
                // Rotation is stored in 60-degree steps applied clockwise; a value of 2 turns the
                // cell by -120 degrees about z.
                if (this.getSoilRotation(i) != 0)
                {
                    this.setSoilRotation(this.getSoilRotation(i), gameObject);
                }
                soil.HasWater = this.soilHasWater(i);
                if (id == 0)
                {
                    gameObject.SetActive(false);
                }
                this.soilList.Add(gameObject.GetComponent<Soil>());
            }
            else
            {
                GameObject placeholderObject = UnityEngine.Object.Instantiate<GameObject>(this.soilPrefab[0]);
                placeholderObject.name = placeholderObject.name + "_" + i.ToString();
                RectTransform placeholderTransform = (RectTransform)placeholderObject.transform;
                placeholderTransform.SetParent(this.SoilRoot, false);
                Soil placeholderSoil = placeholderObject.GetComponent<Soil>();
                placeholderSoil.Init(this.m_uiGamePlay, i, true);
                placeholderObject.SetActive(false);
                this.soilList.Add(placeholderSoil);
            }
            column++;
            if (column == 5)
            {
                column = 0;
            }
        }
        // Neighbours are linked only after all 35 cells exist, because each link indexes into the
        // finished list.
        this.SetSoilNeighbours();
    }

    private void SetSoilNeighbours()
    {
        for (int i = 0; i < this.soilList.Count; i++)
        {
            this.soilList[i].SetNeighbours(this.GetSoilNeighbours(i));
        }
    }

    private Soil.Neighbours GetSoilNeighbours(int i)
    {
        Soil.Neighbours neighbours = new Soil.Neighbours();
        // Odd columns are shifted half a row down. Their diagonal neighbours therefore lie on the
        // same row (i - 1, i + 1) and the next row (i + 4, i + 6), while even columns reach up to
        // the previous row (i - 6, i - 4). For i = 8: bottom-right 14, bottom-left 12, top-left 7,
        // top-right 9.
        if (i % 5 == 1 || i % 5 == 3)
        {
            if (i + 6 < 35)
            {
                neighbours.soilBottomRight = this.soilList[i + 6];
            }
            if (i + 4 < 35)
            {
                neighbours.soilBottomLeft = this.soilList[i + 4];
            }
            if (i - 1 >= 0)
            {
                neighbours.soilTopLeft = this.soilList[i - 1];
            }
            if (i + 1 < 35)
            {
                neighbours.soilTopRight = this.soilList[i + 1];
            }
        }
        else
        {
            if (i - 6 >= 0)
            {
                neighbours.soilTopLeft = this.soilList[i - 6];
            }
            if (i - 4 >= 0)
            {
                neighbours.soilTopRight = this.soilList[i - 4];
            }
            if (i - 1 >= 0)
            {
                neighbours.soilBottomLeft = this.soilList[i - 1];
            }
            if (i + 1 < 35)
            {
                neighbours.soilBottomRight = this.soilList[i + 1];
            }
        }
        if (i - 5 >= 0)
        {
            neighbours.soilTop = this.soilList[i - 5];
        }
        if (i + 5 < 35)
        {
            neighbours.soilBottom = this.soilList[i + 5];
        }
        return neighbours;
    }

    private void OnTimerAction()
    {
        // With a 30-second limit the label counts 29 down to 0. The game is lost on the 31st tick,
        // when the value drops below zero.
        this.TimeRequire--;
        if (this.TimeRequire < 0)
        {
            this.completeGame(false);
        }
        else
        {
            this.m_uiGamePlay.SetTargetLabel(string.Format(Localizator.Get("time_left"), this.TimeRequire));
        }
    }

    public void OnRotateSoil()
    {
        // Counters are updated before CheckLogic, so its move-limit test sees the count after this
        // rotation.
        this.RotateCount--;
        this.Rotated++;
        Singleton<SoundManager>.Instance.PlayClickSound();
        this.CheckLogic();
    }

    private void CheckLogic()
    {
        if (this.isGameOver)
        {
            return;
        }
        this.stopFan = true;
        // Every cell's water and dirt are cleared first, so each pass recomputes flow from scratch
        // rather than adding to the previous state.
        for (int i = 0; i < this.soilList.Count; i++)
        {
            this.resetWater(i);
            this.resetDirty(i);
        }
        // The list is taken after the reset, so it holds only cells whose water survived it. These
        // seed the flood; cells watered during propagation are not added to this loop.
        List<Soil> wateredSoils = (from x in this.soilList
                                   where x.HasWater
                                   select x).ToList<Soil>();
        for (int i = 0; i < wateredSoils.Count; i++)
        {
            wateredSoils[i].CheckSoilNeighbours();
        }
        // Doors run after the ordinary flood, so a door can only pass on water that reached it in
        // this pass.
        for (int i = 0; i < this.soilList.Count; i++)
        {
            this.checkWaterInDoor(i);
        }
        for (int i = 0; i < this.soilList.Count; i++)
        {
            Soil soil = this.soilList[i];
            if (soil != null)
            {
                soil.SetDirtyColor();
                if (this.stopFan)
                {
                    soil.StopRotateFan();
                }
            }
        }
        // Win is checked before the move limit, so a rotation that completes the level wins even
        // when it uses the last move.
        if (this.countFreshSprout() == this.sproutCount && this.checkDirtySprout())
        {
            this.completeGame(true);
            return;
        }
        if (this.HasRotateCount)
        {
            this.m_uiGamePlay.SetTargetLabel(string.Format(Localizator.Get("move_left"), this.RotateCount));
            if (this.RotateCount <= 0 && !this.isGameOver)
            {
                this.completeGame(false);
            }
        }
    }

    private void checkWaterInDoor(int i)
    {
        Soil soil = this.soilList[i];
        // Door cells have soilID 14. A watered door copies its water, and its pollution when
        // non-zero, to the first other door found, then propagates from that door.
        if (soil.soilID == 14 && soil.HasWater)
        {
            Soil otherDoor = this.soilList.Where((Soil x) => x.soilID == 14 && !x.Equals(soil)).FirstOrDefault<Soil>();
            if (otherDoor != null)
            {
                otherDoor.HasWater = true;
                if (soil.polutionID != 0)
                {
                    otherDoor.PolutionID = soil.PolutionID;
                }
                otherDoor.CheckSoilNeighbours();
            }
        }
    }

    public void setPolutionID(int pos)
    {
        // Restores the level-data pollution ID for the cell at pos.
        this.soilList[pos].PolutionID = this.m_levelData.soilList[pos].polutionID;
    }

    public int getPolutionID(int pos)
    {
        return this.m_levelData.soilList[pos].polutionID;
    }

    public int getPurifierID(int pos)
    {
        return this.m_levelData.soilList[pos].purifierID;
    }

    private void completeGame(bool iswin)
    {
        // Set first so later timer ticks and CheckLogic calls stop acting on this level.
        this.isGameOver = true;
        if (this.m_timer != null)
        {
            this.m_timer.OnSecondTimer -= this.OnTimerAction;
            UnityEngine.Object.Destroy(this.m_timer);
            this.m_timer = null;
        }
        UserProgress userProgress = Singleton<DataLoader>.Instance.UserProgress;
        // The played count is saved for both outcomes; a win saves again after unlocking the next
        // level.
        userProgress.GamePlayedCount++;
        Singleton<DataLoader>.Instance.SaveUserProgress(null);
        Singleton<AnalyticsManager>.Instance.EventFire(new LevelCompleteEvent
        {
            Island = this.m_currentSectionID,
            IsVictory = iswin,
            Level = this.m_selectedLevel
        });
        if (!iswin)
        {
            this.m_uiGamePlay.LoseGame();
        }
        else
        {
            userProgress.LevelIDLastFinished = this.m_selectedLevel;
            GameSection gameSection = (from x in userProgress.GameSections
                                       where x.ID == this.m_currentSectionID
                                       select x).FirstOrDefault<GameSection>();
            if (gameSection != null)
            {
                // Unlocks the next level in the same section by ID. After the section's last level
                // no match exists and nothing changes.
                GameLevel gameLevel = (from x in gameSection.Levels
                                       where x.ID == this.m_selectedLevel + 1
                                       select x).FirstOrDefault<GameLevel>();
                if (gameLevel != null)
                {
                    gameLevel.State = true;
                }
            }
            userProgress.GameWonCount++;
            Singleton<DataLoader>.Instance.SaveUserProgress(null);
            // The result UI appears from the interstitial callback, whatever result it reports.
            Singleton<AdsManager>.Instance.ShowInterstitial(delegate (bool result)
            {
                this.m_uiGamePlay.CompleteGame();
            });
        }
    }

    private int countFreshSprout()
    {
        int count = 0;
        for (int i = 0; i < this.soilList.Count; i++)
        {
            if (this.soilList[i].IsEnd && this.soilList[i].HasWater)
            {
                count++;
            }
        }
        return count;
    }

    private bool checkDirtySprout()
    {
        for (int i = 0; i < this.soilList.Count; i++)
        {
            // Any end cell with a non-zero pollution ID blocks the win, whether or not it is
            // watered.
            if (this.soilList[i].IsEnd && this.soilList[i].polutionID != 0)
            {
                return false;
            }
        }
        return true;
    }

    private void resetWater(int i)
    {
        Soil soil = this.soilList[i];
        soil.IsChecked = false;
        // Cells with a positive SoilID, and ID 0 end cells, lose their water. Any other cell keeps
        // it and becomes a flood seed in CheckLogic.
        if (soil.SoilID > 0 || (soil.SoilID == 0 && soil.IsEnd))
        {
            soil.HasWater = false;
        }
    }

    public void StopFan()
    {
        // Clearing the flag during a CheckLogic pass keeps fans running for that pass; it returns
        // to true at the start of the next one.
        stopFan = false;
    }

    private void resetDirty(int i)
    {
        Soil soil = this.soilList[i];
        // Pollution carried in by flow is cleared. Cells marked as polluted in the level keep
        // their ID and only hide their dirt visuals.
        if (soil.polutionID > 0)
        {
            if (!soil.hasPolution)
            {
                soil.PolutionID = 0;
            }
            else
            {
                soil.ShowDirties(false);
            }
        }
    }

    private GameObject getSoilPrefabById(int id)
    {
        // The ID indexes soilPrefab directly, so the array order must match the level's soil IDs;
        // an ID past its end throws.
        return this.soilPrefab[id];
    }

    private bool isEndSoil(int i)
    {
        return this.m_levelData.soilList[i].isEnd;
    }

    private bool soilHasWater(int i)
    {
        return this.m_levelData.soilList[i].hasWater;
    }

    private bool soilHasPurifier(int i)
    {
        return this.m_levelData.soilList[i].hasPurifier;
    }

    private bool soilHasPolution(int i)
    {
        return this.m_levelData.soilList[i].hasPolution;
    }

    private int getSoilID(int i)
    {
        return this.m_levelData.soilList[i].soilID;
    }

    private int getSoilRotation(int i)
    {
        return this.m_levelData.soilList[i].rotation;
    }

    private void setSoilRotation(int rotation, GameObject soilObj)
    {
        soilObj.transform.Rotate(0f, 0f, -rotation * 60f);
    }
}
