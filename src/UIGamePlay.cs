using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Handle the gameplay scene UI (back button, gameobjectives icons/texts...)
/// </summary>
public class UIGamePlay : MonoBehaviour {
    /// <summary>
    /// Reference to the black screen animator
    /// </summary>
    public Animator AnimBlackScreen;
    public Sprite[] bgList;
    public Image bgImage;

    /// <summary>
    /// Reference to all gameplay sprites
    /// </summary>
    public Sprite[] Sprites;

    /// <summary>
    /// Reference to the pause button
    /// </summary>
    public Button btnPause;

    /// <summary>
    /// Reference to the gameobjective target text
    /// </summary>
    public Text TxtTargetCount;

    /// <summary>
    /// Reference to the current level text
    /// </summary>
    public Text currentLevelText;

    /// <summary>
    /// Boolean to know if we have a gameobjective rotation count
    /// </summary>
    private bool m_hasRotateCount;

    /// <summary>
    /// Boolean to know if we have a gameobjective time required
    /// </summary>
    private bool m_hasTimeRequire;

    private int m_currentSectionID;

    private int m_selectedLevel;

    /// <summary>
    /// Parent gameplay
    /// </summary>
    private GameScript m_gameScript;

    /// <summary>
    /// Dialog list
    /// </summary>
    private List<UIDialogBase> m_dialogList;

    /// <summary>
    /// Initalize some gameplay components
    /// </summary>
    /// <param name="gscript"> Parent gameplay script </param>
    public void Init(GameScript gscript, int section, int level) {
        m_gameScript = gscript;
        m_currentSectionID = section;
        m_selectedLevel = level;
        m_hasRotateCount = m_gameScript.HasRotateCount;
        m_hasTimeRequire = m_gameScript.HasTimeRequire;
        // The target text is shown only when the level has a rotation or time goal.
        TxtTargetCount.gameObject.SetActive(m_hasTimeRequire || m_hasRotateCount);

        // Init dialogs references
        if(m_dialogList == null) {
            // Dialogs are collected once from children; GetComponentsInChildren without true skips
            // inactive ones, so those dialogs must be active at that point.
            m_dialogList = GetComponentsInChildren<UIDialogBase>().ToList();
        }

        // Add event listener BtnPause
        btnPause.onClick.AddListener(OpenDialogPause);
        InitBackGround();
        InitDialogs();
        
    }

    private void InitBackGround() {
        GameSection section = Singleton<DataLoader>.Instance.UserProgress.GameSections.Where(x => x.ID == m_currentSectionID).FirstOrDefault();
        if (section == null) {
            return;
        }
        int levelTotal = section.Levels.Count;
        // Levels are split evenly across the backgrounds; e.g. 40 levels and 4 backgrounds give 10
        // per background, so level 25 uses index (25 - 1) * 4 / 40 = 2.
        int index = (m_selectedLevel - 1) * bgList.Length / levelTotal;
        bgImage.sprite = bgList[index];
    }

    private void InitDialogs() {
        // Tutorials and new-feature notices are tied to fixed section and level pairs; at most one
        // opens per level.
        if (m_selectedLevel == 19 && m_currentSectionID == 1) {
            OpenDialogTutorial("Level1-19Tutorial");
        }else if (m_selectedLevel == 1 && m_currentSectionID == 3) {
            OpenDialogTutorial("Level3-1Tutorial");
        } else if(m_selectedLevel == 1 && m_currentSectionID == 4) {
            OpenDialogTutorial("Level4-1Tutorial");
        } else if(m_selectedLevel == 12 &&  m_currentSectionID == 1) {
            OpenDialogNewFunction(Localizator.Get("new_feature_msg_rotations"));
        } else if(m_selectedLevel == 17 && m_currentSectionID == 1) {
            OpenDialogNewFunction(Localizator.Get("new_feature_msg_time"));
        }

        // The localized format takes the section at {0} and the level at {1}.
        currentLevelText.text = string.Format(Localizator.Get("current_level"), m_currentSectionID, m_selectedLevel);
    }

    /// <summary>
    /// Get sprite reference
    /// </summary>
    public Sprite GetSprite(string sname) {
        // Returns null when no sprite has that name.
        return Sprites.Where(x => x.name.Equals(sname)).FirstOrDefault();
    }
    
    //================ LOGIC UPDATES ================
    /// <summary>
    /// Set the target label text
    /// </summary>
    public void SetTargetLabel(string message) {
        TxtTargetCount.text = message;
    }

    /// <summary>
    /// When we are pausing the game
    /// </summary>
    public void PauseGame() {
        OpenDialogPause();
    }

    /// <summary>
    /// When player complete the game
    /// </summary>
    public void CompleteGame() {
        Singleton<SoundManager>.Instance.PlaySoundWin();
        // Run as a coroutine so the win sound plays before the dialog appears after a delay.
        StartCoroutine(OpenDialogLevelComplete());
    }

    /// <summary>
    /// When player lose the game
    /// </summary>
    public void LoseGame() {
        Singleton<SoundManager>.Instance.PlaySoundGameOver();
        OpenDialogLoseGame();
    }

    /// <summary>
    /// Open the game over dialog
    /// </summary>
    private void OpenDialogLoseGame() {
        // Each opener finds its dialog by type in the collected list and does nothing when it is
        // absent.
        UIDialogBase dialog = m_dialogList.Where(x => x is UIDialogGameOver).FirstOrDefault();
        if(dialog == null) {
            return;
        }
        UIDialogGameOver gameOverDialog = dialog as UIDialogGameOver;
        if(gameOverDialog == null) {
            return;
        }
        gameOverDialog.Show(this);
    }

    /// <summary>
    /// Open the level complete dialog
    /// </summary>
    private IEnumerator OpenDialogLevelComplete() {
        UIDialogBase dialog = m_dialogList.Where(x => x is UIDialogLevelComplete).FirstOrDefault();
        if (dialog == null) {
            yield break;
        }
        UIDialogLevelComplete levelCompleteDialog = dialog as UIDialogLevelComplete;
        if (levelCompleteDialog == null) {
            yield break;
        }
        yield return new WaitForSeconds(0.5f);

        // Show next dialog
        levelCompleteDialog.Show(this, string.Format("{0} - {1}", m_currentSectionID, m_selectedLevel));
    }

    /// <summary>
    /// Open the pause dialog and init the button click events
    /// </summary>
    private void OpenDialogPause() {
        UIDialogBase dialog = m_dialogList.Where(x => x is UIDialogPause).FirstOrDefault();
        if (dialog == null) {
            return;
        }
        UIDialogPause pauseDialog = dialog as UIDialogPause;
        if (pauseDialog == null) {
            return;
        }

        Singleton<SoundManager>.Instance.PlayClickSound();
        Singleton<AnalyticsManager>.Instance.EventFire(new PauseGameEvent());
        // The continue callback unpauses; the game is paused right after Show because Show only
        // sets up the dialog.
        pauseDialog.Show(() => {
            m_gameScript.Pause = false;
        });
        m_gameScript.Pause = true;

    }

    /// <summary>
    /// Show the tutorial dialog
    /// </summary>
    public void OpenDialogTutorial(string name) {
        UIDialogBase dialog = m_dialogList.Where(x => x is UIDialogTutorial).FirstOrDefault();
        if (dialog == null) {
            return;
        }
        UIDialogTutorial tutor = dialog as UIDialogTutorial;
        if (tutor == null) {
            return;
        }
        
        // The game is paused before the tutorial shows; the tutorial's Play button unpauses it.
        m_gameScript.Pause = true;
        tutor.Show(m_gameScript, name);
    }

    /// <summary>
    /// Show a new gameplay function dialog
    /// </summary>
    public void OpenDialogNewFunction(string message) {
        UIDialogBase dialog = m_dialogList.Where(x => x is UIDialogNewFunction).FirstOrDefault();
        if (dialog == null) {
            return;
        }
        UIDialogNewFunction newFunctionDialog = dialog as UIDialogNewFunction;
        if (newFunctionDialog == null) {
            return;
        }
        m_gameScript.Pause = true;
        newFunctionDialog.Show(message, () => {
            m_gameScript.Pause = false;
        });
    }

    /// <summary>
    /// Show new rate me dialog
    /// </summary>
    public void OpenDialogRateMe() {
        UIDialogBase dialog = m_dialogList.Where(x => x is UIDialogRateMe).FirstOrDefault();
        if (dialog == null) {
            return;
        }
        UIDialogRateMe rateMeDialog = dialog as UIDialogRateMe;
        if (rateMeDialog == null) {
            return;
        }
        rateMeDialog.Show();
    }

    /// <summary>
    /// Open the next scene with black animation
    /// </summary>
    public void OpenScene(string scene) {
        // The black screen plays its Hide animation to fade out, and the scene loads only once it
        // ends.
        AnimBlackScreen.Play("Hide");
        StartCoroutine(WaitForEndAnimation(AnimBlackScreen, () => {
            SceneManager.LoadScene(scene);
        }));
    }

    /// <summary>
    /// Wait for the animation to finish
    /// </summary>
    private IEnumerator WaitForEndAnimation(Animator anim, Action callback) {
        // One frame is skipped so the Animator has entered the new state before normalizedTime is
        // read; otherwise the old, finished state would end the wait at once.
        yield return new WaitForEndOfFrame();
        // normalizedTime passes 1 once a single play of the state is done; a state that never gets
        // there keeps this loop waiting.
        while (anim.GetCurrentAnimatorStateInfo(0).normalizedTime <= 1.0f) {
            yield return null;
        }
        if (callback != null) {
            callback();
        }
    }
}
