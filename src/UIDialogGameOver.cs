/*
 * Game-over dialog. Show plays the base animation, remembers the gameplay screen and rewires the
 * two buttons. Each button plays a click and has that screen open the section scene or the play
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDialogGameOver : UIDialogBase
{
    UIGamePlay m_gamePlay;

    public Button btnReplay;
    public Button btnHome;

    public void Show(UIGamePlay gameplay)
    {
        base.Show();

        m_gamePlay = gameplay;

        // Clearing the listeners first keeps repeated Show calls from stacking handlers.
        btnReplay.onClick.RemoveAllListeners();
        btnReplay.onClick.AddListener(OnClickReplay);

        btnHome.onClick.RemoveAllListeners();
        btnHome.onClick.AddListener(OnClickHome);
    }

    void OnClickHome()
    {
        SoundManager.Instance.PlayClickSound();
        m_gamePlay.OpenScene("SectionScene");
    }
    void OnClickReplay()
    {
        SoundManager.Instance.PlayClickSound();

        m_gamePlay.OpenScene("PlayScene");
    }
}
