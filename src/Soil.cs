/*
 * Models one tile of a water-routing board with up to six neighbours and turns of 60 degrees.
 * Clicking the tile rotates it and then, after a frame and a physics step, notifies GameScript.
 * Water spreads by recursion: CheckSoilNeighbours calls CheckSoilChunk for each neighbour. If any
 * collider on this tile touches any collider on a dry neighbour, the neighbour is watered, takes
 * or drops pollution, and spreads further. Property setters keep sprites, dirt trails and spinning
 * parts in step with the flags, so they should be preferred over the raw public fields. Init must
 * run before rotation or colour setters, since those use the game script and UI references it
 * stores.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Soil : MonoBehaviour
{
    /// <summary>
    /// Assigned only through Init.
    /// </summary>
    public int ID { get; private set; }
    public bool IsDummy { get; private set; }
    /// <summary>
    /// Set by CheckSoilChunk once this tile reaches a neighbour through a touch; while true,
    /// CheckSoilNeighbours returns at once. Nothing in this class clears it.
    /// </summary>
    public bool IsChecked { get; set; }

    /// <summary>
    /// Raw backing fields: writing them directly skips the visual updates done by IsEnd,
    /// HasPurifier, HasPolution and PolutionID.
    /// </summary>
    public bool isEnd;
    public bool hasPurifier;
    public bool hasPolution;
    public bool hasDoor;
    public int rotation;
    public int soilID;
    public int purifierID;
    public int polutionID;

    public GameObject hasWaterImg;
    public GameObject noWaterImg;
    public GameObject sproutImg;

    public GameObject polution;
    public GameObject purifier;
    public GameObject dirty;
    public GameObject fan;
    public GameObject collisionCheck;

    /// <summary>
    /// Collider at index i pairs with the dirt trail named "dirty" + (i + 1).
    /// </summary>
    public CircleCollider2D[] BoxColliders;

    /// <summary>
    /// Read through HasWater, whose setter also refreshes visuals.
    /// </summary>
    private bool hasWater;

    private GameScript m_gameScript;

    private Button btnRotate;

    private UIGamePlay m_uiGamePlay;
    public Soil.Neighbours SoilNeighbours { get; private set; }

    private GameObject m_sproutDry;
    private GameObject m_sproutFresh;
    private GameObject m_waterExtra;
    private GameObject m_nowaterExtra;
    /// <summary>
    /// Direct children of dirty, matched by name "dirtyN" in ShowDirty and IsDirtyActive.
    /// </summary>
    private List<GameObject> m_dirties = new List<GameObject>();

    private void Awake()
    {
        if (dirty != null)
        {
            foreach (Transform child in dirty.transform)
            {
                if (child.Equals(dirty.transform))
                    continue;
                
                m_dirties.Add(child.gameObject);
            }
        }

        // Without a collisionCheck object, BoxColliders keeps its inspector value.
        if (collisionCheck != null)
            BoxColliders = collisionCheck.GetComponentsInChildren<CircleCollider2D>();
    }

    private void Start()
    {
        // A click handler is wired only when a Button sits on the same object.
        btnRotate = GetComponent<Button>();
        if (btnRotate != null)
            btnRotate.onClick.AddListener(rotate);
    }

    public void Init(UIGamePlay gamePlay, int id, bool dummy)
    {
        m_uiGamePlay = gamePlay;
        ID = id;
        IsDummy = dummy;

        // Cached lazily; rotate repeats this in case it runs before Init.
        if (m_gameScript == null)
            m_gameScript = Singleton<GameScript>.Instance;

        // Clears spinning left over from earlier use of the tile.
        StopRotateFan();
        StopRotatePolution();
        StopRotatePurifier();
    }

    public void SetNeighbours(Soil.Neighbours neighbours)
    {
        SoilNeighbours = neighbours;
    }

    public void rotate()
    {
        if (m_gameScript == null)
            m_gameScript = Singleton<GameScript>.Instance;

        // Plain tiles with SoilID 0 are fixed; end tiles can still rotate.
        if (!isEnd && SoilID == 0)
            return;

        if (m_gameScript.isGameOver)
            return;

        // The rotation limit applies only when the game tracks one.
        if (m_gameScript.HasRotateCount && m_gameScript.RotateCount <= 0)
            return;

        // Negative z turns the tile clockwise by one sixth of a full turn.
        transform.Rotate(0, 0, -60);
        StartCoroutine(WaitAndDo());
    }

    private IEnumerator WaitAndDo()
    {
        // Waits for the frame end and then a fixed step so physics has updated contacts at the new
        // angle before OnRotateSoil queries IsTouching.
        yield return new WaitForEndOfFrame();
        yield return new WaitForFixedUpdate();

        m_gameScript.OnRotateSoil();
    }

    /// <summary>
    /// Depth-first flood of water from this tile through touching colliders.
    /// </summary>
    public void CheckSoilNeighbours()
    {
        if (SoilNeighbours == null)
            return;

        if (IsChecked)
            return;

        if (SoilNeighbours.soilBottom != null)
            CheckSoilChunk(SoilNeighbours.soilBottom);

        if (SoilNeighbours.soilBottomLeft != null)
            CheckSoilChunk(SoilNeighbours.soilBottomLeft);

        if (SoilNeighbours.soilBottomRight != null)
            CheckSoilChunk(SoilNeighbours.soilBottomRight);

        if (SoilNeighbours.soilTop != null)
            CheckSoilChunk(SoilNeighbours.soilTop);

        if (SoilNeighbours.soilTopLeft != null)
            CheckSoilChunk(SoilNeighbours.soilTopLeft);

        if (SoilNeighbours.soilTopRight != null)
            CheckSoilChunk(SoilNeighbours.soilTopRight);
    }

    /// <summary>
    /// Same steps as CheckSoilChunk except that it never sets IsChecked.
    /// </summary>
    private void CheckSoilChunkOld(Soil neighbour)
    {
        if (neighbour.collisionCheck == null)
            return;

        if (neighbour.HasWater)
            return;

        for (int i = 0; i < BoxColliders.Length; ++i)
        {
            for (int j = 0; j < neighbour.BoxColliders.Length; ++j)
            {
                if (BoxColliders[i].IsTouching(neighbour.BoxColliders[j]))
                {
                    if (neighbour.hasPolution)
                        neighbour.ShowDirty(j + 1, false);
                    bool dirtyActive = IsDirtyActive(i + 1);
                    if (polutionID != 0 && dirtyActive)
                        neighbour.PolutionID = PolutionID;

                    if ((neighbour.hasPurifier && (neighbour.purifierID == polutionID)) ||
                        (neighbour.purifierID == 5 && polutionID != 0))
                        neighbour.ShowDirty(j + 1, true);
                    dirtyActive = IsDirtyActive(i + 1);
                    if (hasPurifier && !dirtyActive)
                        neighbour.PolutionID = 0;

                    neighbour.HasWater = true;

                    if (neighbour.soilID == 14)
                        m_gameScript.StopFan();

                    neighbour.CheckSoilNeighbours();
                }
            }
        }
    }

    /// <summary>
    /// Tests every pair of colliders; each touching pair waters the neighbour, passes or clears
    /// pollution, and recurses into it.
    /// </summary>
    private void CheckSoilChunk(Soil neighbour)
    {
        if (neighbour.collisionCheck == null)
            return;

        // Already-watered neighbours are skipped, which also stops the recursion from looping
        // back.
        if (neighbour.HasWater)
            return;

        for (int i = 0; i < BoxColliders.Length; ++i)
        {
            for (int j = 0; j < neighbour.BoxColliders.Length; ++j)
            {
                if (BoxColliders[i].IsTouching(neighbour.BoxColliders[j]))
                {
                    IsChecked = true;
                    // ShowDirty with false hides the trail on the touching side (dirty j+1) and
                    // shows the others.
                    if (neighbour.hasPolution)
                        neighbour.ShowDirty(j + 1, false);
                    bool dirtyActive = IsDirtyActive(i + 1);
                    // Pollution crosses only where this tile's trail on the touching side is
                    // active, e.g. polutionID 2 with dirty(i+1) active gives the neighbour
                    // PolutionID 2.
                    if (polutionID != 0 && dirtyActive)
                        neighbour.PolutionID = PolutionID;

                    // A purifier of the matching colour, or purifier id 5 against any pollution,
                    // shows only the trail on the touching side.
                    if ((neighbour.hasPurifier && (neighbour.purifierID == polutionID)) ||
                        (neighbour.purifierID == 5 && polutionID != 0))
                        neighbour.ShowDirty(j + 1, true);
                    dirtyActive = IsDirtyActive(i + 1);
                    // A purifier tile whose trail on that side is inactive sends clean water,
                    // resetting the neighbour's pollution.
                    if (hasPurifier && !dirtyActive)
                        neighbour.PolutionID = 0;

                    // Set before recursing so the neighbour is skipped if reached again.
                    neighbour.HasWater = true;

                    // Soil id 14 carries a fan, and watering it stops the game's fan.
                    if (neighbour.soilID == 14)
                        m_gameScript.StopFan();

                    neighbour.CheckSoilNeighbours();
                }
            }
        }
    }

    private void ShowColliders(bool enable)
    {
        collisionCheck.SetActive(enable);
    }

    public bool HasWater
    {
        get { return hasWater; }
        // Visuals update only when hasWaterImg is assigned; noWaterImg is then assumed present
        // too.
        set
        {
            hasWater = value;

            if (hasWaterImg == null)
                return;

            hasWaterImg.SetActive(hasWater);
            noWaterImg.SetActive(!hasWater);

            if (hasWater)
            {
                // An end tile shows a fresh sprout only if the water reaching it is clean.
                if (IsEnd && polutionID == 0)
                {
                    SetSproutDryVisibility(false);
                    SetSproutFreshVisibility(true);
                }

                if (hasPolution)
                {
                    SetNowaterExtraVisibility(false);
                    SetWaterExtraVisibility(true);
                    RotatePolution();
                }

                if (hasPurifier)
                {
                    SetNowaterExtraVisibility(false);
                    SetWaterExtraVisibility(true);

                    // A purifier spins only when its colour matches the pollution or it is the
                    // water purifier (id 5).
                    if (purifierID == polutionID || purifierID == 5)
                        RotatePurifier();
                }

                if (soilID == 14)
                    RotateFan();
            }
            else
            {
                if (IsEnd)
                {
                    SetSproutDryVisibility(true);
                    SetSproutFreshVisibility(false);
                }

                if (hasPolution)
                {
                    SetNowaterExtraVisibility(true);
                    SetWaterExtraVisibility(false);
                    StopRotatePolution();
                }

                if (hasPurifier)
                {
                    SetNowaterExtraVisibility(true);
                    SetWaterExtraVisibility(false);
                    StopRotatePurifier();
                }
            }
        }
    }

    private void SetSproutDryVisibility(bool show)
    {
        // Child "dry" is looked up once and cached.
        if (m_sproutDry == null)
            m_sproutDry = sproutImg.transform.Find("dry").gameObject;

        // SetActive is called only when the state actually changes.
        if (m_sproutDry.activeSelf != show)
            m_sproutDry.SetActive(show);
    }

    private void SetSproutFreshVisibility(bool show)
    {
        if (m_sproutFresh == null)
            m_sproutFresh = sproutImg.transform.Find("fresh").gameObject;

        if (m_sproutFresh.activeSelf != show)
            m_sproutFresh.SetActive(show);
    }

    private void SetWaterExtraVisibility(bool show)
    {
        if (m_waterExtra == null)
            m_waterExtra = hasWaterImg.transform.Find("extra").gameObject;

        if (m_waterExtra.activeSelf != show)
            m_waterExtra.SetActive(show);
    }

    private void SetNowaterExtraVisibility(bool show)
    {
        if (m_nowaterExtra == null)
            m_nowaterExtra = noWaterImg.transform.Find("extra").gameObject;

        if (m_nowaterExtra.activeSelf != show)
            m_nowaterExtra.SetActive(show);
    }

    public void SetPolutionColor(int id)
    {
        if (polution == null)
            return;

        string spriteName = string.Empty;
        // Ids 4 and 5 both use the green pump; any other id passes an empty name to GetSprite.
        switch (id)
        {
            case 1:
                spriteName = NAMES.SPRITE_DIRTY_PUMP_BLACK;
                break;
            case 2:
                spriteName = NAMES.SPRITE_DIRTY_PUMP_RED;
                break;
            case 3:
                spriteName = NAMES.SPRITE_DIRTY_PUMP_YELLOW;
                break;
            case 4:
            case 5:
                spriteName = NAMES.SPRITE_DIRTY_PUMP_GREEN;
                break;
        }

        polution.GetComponent<Image>().sprite = m_uiGamePlay.GetSprite(spriteName);
    }

    public void SetPurifierColor(int id)
    {
        if (purifier == null)
            return;

        string spriteName = string.Empty;
        switch (id)
        {
            case 1:
                spriteName = NAMES.SPRITE_PURIFIER_BLACK;
                break;
            case 2:
                spriteName = NAMES.SPRITE_PURIFIER_RED;
                break;
            case 3:
                spriteName = NAMES.SPRITE_PURIFIER_YELLOW;
                break;
            case 4:
                spriteName = NAMES.SPRITE_PURIFIER_GREEN;
                break;
            case 5:
                spriteName = NAMES.SPRITE_PURIFIER_WATER;
                break;
        }

        purifier.GetComponent<Image>().sprite = m_uiGamePlay.GetSprite(spriteName);
    }

    public void SetDirtyColor()
    {
        if (dirty == null)
            return;

        // Every grandchild of dirty gets a sprite for the current polutionID; ids outside 1 to 4
        // pass an empty name.
        foreach (Transform child in dirty.transform)
        {
            foreach (Transform childHub in child)
            {
                string spriteName = string.Empty;
                switch (polutionID)
                {
                    case 1:
                        spriteName = NAMES.SPRITE_DIRTY_BLACK;
                        break;
                    case 2:
                        spriteName = NAMES.SPRITE_DIRTY_RED;
                        break;
                    case 3:
                        spriteName = NAMES.SPRITE_DIRTY_YELLOW;
                        break;
                    case 4:
                        spriteName = NAMES.SPRITE_DIRTY_GREEN;
                        break;
                }

                childHub.gameObject.GetComponent<Image>().sprite = m_uiGamePlay.GetSprite(spriteName);
            }
        }
    }

    /// <summary>
    /// Example: ShowDirty(2, true) turns on only dirty2; ShowDirty(2, false) turns off dirty2 and
    /// turns on every other trail.
    /// </summary>
    public void ShowDirty(int dirtyId, bool show)
    {
        if (dirty == null)
            return;

        for (int i = 0; i < m_dirties.Count; ++i)
        {
            GameObject child = m_dirties[i];
            child.SetActive(child.name.Equals("dirty" + dirtyId) ? show : !show);
        }
    }

    public void ShowDirties(bool show)
    {
        if (dirty == null)
            return;

        for (int i = 0; i < m_dirties.Count; ++i)
        {
            GameObject child = m_dirties[i];
            if (child.activeSelf != show)
                child.SetActive(show);
        }
    }

    public bool IsDirtyActive(int dirtyID)
    {
        if (dirty == null)
            return false;

        // Returns false when no trail of that name exists.
        GameObject child = m_dirties.Where(x => x.name.Equals("dirty" + dirtyID)).FirstOrDefault();

        if (child == null)
            return false;

        return child.activeSelf;
    }

    public void RotatePolution()
    {
        // Skipped while the pollution object is hidden or has no RotateTool.
        if (polution == null || !polution.activeSelf)
            return;

        var rotTool = polution.GetComponent<RotateTool>();
        if (rotTool == null)
            return;

        rotTool.StartRotate();
    }

    public void StopRotatePolution()
    {
        if (polution == null || !polution.activeSelf)
            return;

        var rotTool = polution.GetComponent<RotateTool>();
        if (rotTool == null)
            return;

        rotTool.StopRotate();
    }

    public void RotatePurifier()
    {
        if (purifier == null || !purifier.activeSelf)
            return;

        var rotTool = purifier.GetComponent<RotateTool>();
        if (rotTool == null)
            return;

        rotTool.StartRotate();
    }

    public void StopRotatePurifier()
    {
        if (purifier == null || !purifier.activeSelf)
            return;

        var rotTool = purifier.GetComponent<RotateTool>();
        if (rotTool == null)
            return;

        rotTool.StopRotate();
    }

    public void RotateFan()
    {
        // Unlike the polution and purifier variants, the fan is not checked for being active.
        if (fan == null)
            return;

        var rotTool = fan.GetComponent<RotateTool>();
        if (rotTool == null)
            return;

        rotTool.StartRotate();
    }

    public void StopRotateFan()
    {
        if (fan == null)
            return;

        var rotTool = fan.GetComponent<RotateTool>();
        if (rotTool == null)
            return;

        rotTool.StopRotate();
    }

    public bool IsEnd
    {
        get { return isEnd; }
        set
        {
            isEnd = value;

            // The sprout object is shown only on end tiles.
            if (sproutImg != null && (sproutImg.activeInHierarchy != IsEnd))
                sproutImg.SetActive(isEnd);
        }
    }

    public bool HasPurifier
    {
        get { return hasPurifier; }
        set
        {
            hasPurifier = value;

            if (purifier != null && (purifier.activeInHierarchy != hasPurifier))
                purifier.SetActive(hasPurifier);
        }
    }

    public bool HasPolution
    {
        get { return hasPolution; }
        set
        {
            hasPolution = value;

            if (polution != null && (polution.activeInHierarchy != hasPolution))
                polution.SetActive(hasPolution);
        }
    }

    public bool HasDoor
    {
        get { return hasDoor; }
        set { hasDoor = value; }
    }

    public int Rotation
    {
        get { return rotation; }
        set { rotation = value; }
    }

    public int SoilID
    {
        get { return soilID; }
        set { soilID = value; }
    }

    public int PurifierID
    {
        get { return purifierID; }
        set { purifierID = value; }
    }

    public int PolutionID
    {
        get { return polutionID; }
        set
        {
            polutionID = value;

            // Non-zero pollution withers an end tile's sprout and shows all trails, except on a
            // pollution source, whose trails ShowDirty handles.
            if (polutionID != 0)
            {
                if (IsEnd)
                {
                    SetSproutDryVisibility(true);
                    SetSproutFreshVisibility(false);
                }

                if (dirty != null && !hasPolution)
                {
                    foreach (GameObject child in m_dirties)
                    {
                        if (!child.activeSelf)
                            child.SetActive(true);
                    }
                }
            }
            else
            {
                // Zero pollution hides every trail.
                foreach (GameObject child in m_dirties)
                {
                    if (child.activeSelf)
                        child.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Six neighbour slots, filled through SetNeighbours; a null slot is skipped.
    /// </summary>
    [System.Serializable]
    public class Neighbours
    {
        public Soil soilBottomLeft { get; set; }
        public Soil soilTop { get; set; }
        public Soil soilTopLeft { get; set; }
        public Soil soilTopRight { get; set; }
        public Soil soilBottom { get; set; }
        public Soil soilBottomRight { get; set; }
    }

    /// <summary>
    /// Inspector action that logs touching collider pairs with each neighbour and changes no state.
    /// </summary>
    [ContextMenu("Check Neighbours")]
    private void CheckSoilNeighboursEditor()
    {
        if (SoilNeighbours == null)
            return;

        Debug.Log("Soil: Check Neighbours: start!");

        if (SoilNeighbours.soilBottom != null)
            CheckSoilChunkEditor(SoilNeighbours.soilBottom);

        if (SoilNeighbours.soilBottomLeft != null)
            CheckSoilChunkEditor(SoilNeighbours.soilBottomLeft);

        if (SoilNeighbours.soilBottomRight != null)
            CheckSoilChunkEditor(SoilNeighbours.soilBottomRight);

        if (SoilNeighbours.soilTop != null)
            CheckSoilChunkEditor(SoilNeighbours.soilTop);

        if (SoilNeighbours.soilTopLeft != null)
            CheckSoilChunkEditor(SoilNeighbours.soilTopLeft);

        if (SoilNeighbours.soilTopRight != null)
            CheckSoilChunkEditor(SoilNeighbours.soilTopRight);
    }

    private void CheckSoilChunkEditor(Soil neighbour)
    {
        Debug.Log("Soil: Check Neighbours: neighbour: " + neighbour.ID);

        if (neighbour.collisionCheck == null)
            return;

        if (neighbour.hasWater)
            Debug.Log("Soil: Check Neighbours: neighbour has water!");

        for (int i = 0; i < BoxColliders.Length; ++i)
        {
            for (int j = 0; j < neighbour.BoxColliders.Length; ++j)
            {
                if (BoxColliders[i].IsTouching(neighbour.BoxColliders[j]))
                {
                    Debug.Log("Soil: Check Neighbours: collision: main collider: " + i + ", neighb coll: " + j);
                }
            }
        }
    }
}
