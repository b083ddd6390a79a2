using System.Collections;
using System.Linq;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Handle the UI in the level scene
/// </summary>
public class UILevelScript : MonoBehaviour {
    /// <summary>
    /// Reference to the back button
    /// </summary>
    public Button BtnBack;

    /// <summary>
    /// Reference to the button prefab
    /// </summary>
    public GameObject[] levelButtonPrefabs;

    /// <summary>
    /// Reference to the black screen animator
    /// </summary>
    public Animator AnimBlackScreen;

    /// <summary>
    /// Reference to the section background Image
    /// </summary>
    public Image SectionBg;

    /// <summary>
    /// The grid's container object that contain the level buttons
    /// </summary>
    public GridLayoutGroup GridContainer;

    private int m_sectionID;            // Level section ID

    public Sprite[] bgList;

    private void Start() {
        m_sectionID = Singleton<DataLoader>.Instance.UserProgress.SectionIDCurrent;
        // Section IDs are 1-based and pick their background by ID - 1, so bgList must have at
        // least as many entries as sections.
        SectionBg.sprite = bgList[m_sectionID-1];

        // Add event listener BtnBack
        BtnBack.onClick.AddListener(OpenMapScene);
        InitLevelButtons();

        int islandID = Singleton<DataLoader>.Instance.UserProgress.SectionIDCurrent;
        Singleton<AnalyticsManager>.Instance.EventFire(new ShowPageEvent() { Page = ShowPageEvent.ePageType.Levels, IslandID = islandID });
    }

    /// <summary>
    /// Initialize level buttons on screen
    /// </summary>
    private void InitLevelButtons() {
        GameSection section = Singleton<DataLoader>.Instance.UserProgress.GameSections.Where(x => x.ID == m_sectionID).FirstOrDefault();
        for(int i = 0; i < section.Levels.Count; ++i) {
            // Each button uses a randomly chosen prefab, so the look changes from visit to visit.
            int index = UnityEngine.Random.Range(0, levelButtonPrefabs.Length);
            GameObject newButton = Instantiate(levelButtonPrefabs[index]);
            // worldPositionStays is false so the grid layout places the button in local space.
            newButton.transform.SetParent(GridContainer.transform, false);
            UILevelButton btn = newButton.GetComponent<UILevelButton>();
            // Level IDs run from 1; a button whose level is not found stays uninitialised and does
            // nothing when pressed.
            GameLevel level = section.Levels.Where(x => x.ID == i + 1).FirstOrDefault();
            if (level != null) {
                btn.Init(this, i + 1, level.State);
            }
        }
    }

    /// <summary>
    /// Called from the level button, open the play scene with the selected level
    /// </summary>
    public void OpenPlayScene(int level) {
        Singleton<SoundManager>.Instance.PlayClickSound();
        AnimBlackScreen.Play("Hide");
        StartCoroutine(WaitForEndAnimation(AnimBlackScreen, () => {
            // The selection is saved only after the fade ends, right before the play scene loads.
            Singleton<DataLoader>.Instance.UserProgress.LevelIDSelected = level;
            Singleton<DataLoader>.Instance.SaveUserProgress();
            SceneManager.LoadScene("PlayScene");
        }));
    }

    public void OpenMapScene() {
        Singleton<SoundManager>.Instance.PlayClickSound();
        AnimBlackScreen.Play("Hide");
        StartCoroutine(WaitForEndAnimation(AnimBlackScreen, () => {
            SceneManager.LoadScene("SectionScene");
        }));
    }

    /// <summary>
    /// Wait for the animation to finish
    /// </summary>
    private IEnumerator WaitForEndAnimation(Animator anim, Action callback) {
        yield return new WaitForEndOfFrame();
        while (anim.GetCurrentAnimatorStateInfo(0).normalizedTime <= 1.0f) {
            yield return null;
        }
        if (callback != null) {
            callback();
        }
    }
}
