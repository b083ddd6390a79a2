using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handle Level complete dialog logics
/// </summary>
public class UIDialogLevelComplete : UIDialogBase {
    /// <summary>
    /// Reference to the next level button
    /// </summary>
    public Button btnNextLevel;

    /// <summary>
    /// Reference to the home button
    /// </summary>
    public Button btnHome;

    /// <summary>
    /// Reference to the replay button
    /// </summary>
    public Button btnReplay;

    /// <summary>
    /// Reference to the message text
    /// </summary>
    public Text txtMessage;

    /// <summary>
    /// Parent gameplay to open a new scene
    /// </summary>
    private UIGamePlay m_gamePlay;

    /// <summary>
    /// Show the specified dialog and init components
    /// </summary>
    /// <param name="gameplay"> Parent gameplay to open a new scene </param>
    /// <param name="message"> Messages to show on dialog </param>
    public void Show(UIGamePlay gameplay, string message) {
        // Show is called first so the dialog is visible before its buttons and text are set up;
        // the stored gameplay reference is needed by every button below.
        Show();
        m_gamePlay = gameplay;

        // Listeners are cleared before adding because the dialog can be shown more than once, and
        // each call would otherwise stack another handler.
        btnNextLevel.onClick.RemoveAllListeners();
        btnNextLevel.onClick.AddListener(() => {
            Singleton<SoundManager>.Instance.PlayClickSound();
            LoadNextLevel();
        });

        btnHome.onClick.RemoveAllListeners();
        btnHome.onClick.AddListener(() => {
            Singleton<SoundManager>.Instance.PlayClickSound();
            m_gamePlay.OpenScene("SectionScene");
        });

        btnReplay.onClick.RemoveAllListeners();
        btnReplay.onClick.AddListener(() => {
            Singleton<SoundManager>.Instance.PlayClickSound();
            m_gamePlay.OpenScene("PlayScene");
        });

        txtMessage.text = message;

        // The prompt appears on every tenth win until it is rated, e.g. counts 10, 20, 30; a count
        // of 0 also passes the modulo test.
        if(CanShowRateMe()) {
            StartCoroutine(ShowRateMe());
        }
    }

    /// <summary>
    /// Logic to know if we can show the rate me dialog
    /// </summary>
    private bool CanShowRateMe() {
        DataLoader loader = Singleton<DataLoader>.Instance;
        return !loader.UserProgress.RateMeDone && (loader.UserProgress.GameWonCount % 10 == 0);
    }

    private IEnumerator ShowRateMe() {
        // The half-second delay lets the level complete dialog appear before the rate me dialog
        // opens over it.
        yield return new WaitForSeconds(0.5f);
        m_gamePlay.OpenDialogRateMe();
    }


    /// <summary>
    /// Load next level scene
    /// </summary>
    private void LoadNextLevel() {
        DataLoader loader = Singleton<DataLoader>.Instance;
        GameSection section = loader.UserProgress.GameSections.Where(x => x.ID == loader.UserProgress.SectionIDCurrent).FirstOrDefault();
        // LevelIDSelected is 1-based, so it advances only while it is below the level count; on
        // the last level the player goes back to the section scene instead.
        if (loader.UserProgress.LevelIDSelected < section.Levels.Count) {
            loader.UserProgress.LevelIDSelected++;
            loader.SaveUserProgress();
            m_gamePlay.OpenScene("PlayScene");
        } else {
            m_gamePlay.OpenScene("SectionScene");
        }
    }

}
