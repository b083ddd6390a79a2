using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Inherit the dialogs logics
/// </summary>
public class UIDialogPause : UIDialogBase {
    /// <summary>
    /// Reference to the sound on sprite
    /// </summary>
    public Sprite SpriteSoundOn;

    /// <summary>
    /// Reference to the sound off sprite
    /// </summary>
    public Sprite SpriteSoundOff;

    /// <summary>
    /// Reference to the continue button
    /// </summary>
    public Button btnContinue;

    /// <summary>
    /// Reference to the map button
    /// </summary>
    public Button btnMap;

    /// <summary>
    /// Reference to the sound button
    /// </summary>
    public Button btnSound;

    /// <summary>
    /// Reference to the replay button
    /// </summary>
    public Button btnReplay;

    /// <summary>
    /// Show the dialog and init buttons
    /// </summary>
    public void Show(Action callback) {
        Show();

        // Continue button listener
        btnContinue.onClick.RemoveAllListeners();
        btnContinue.onClick.AddListener(() => {
            Singleton<SoundManager>.Instance.PlayClickSound();
            Hide();
            if (callback != null) {
                callback();
            }
        });

        // Map button listener
        btnMap.onClick.RemoveAllListeners();
        btnMap.onClick.AddListener(OnClickMap);

        // Sound button listener
        btnSound.onClick.RemoveAllListeners();
        btnSound.onClick.AddListener(OnClickSound);

        // update sound icon
        checkSoundState();

        // Replay button listener
        btnReplay.onClick.RemoveAllListeners();
        btnReplay.onClick.AddListener(OnClickReplay);
    }

    /// <summary>
    /// Open the play scene and reload level
    /// </summary>
    private void OnClickReplay() {
        // Reloads the scene directly, without the black screen transition used elsewhere.
        SceneManager.LoadScene("PlayScene");
    }

    /// <summary>
    /// Open the level scene
    /// </summary>
    private void OnClickMap() {
        Singleton<SoundManager>.Instance.PlayClickSound();
        SceneManager.LoadScene("SectionScene");
        Hide();
    }

    /// <summary>
    /// Update sound icon
    /// </summary>
    public void checkSoundState() {
        bool soundOn = Singleton<DataLoader>.Instance.UserProgress.SoundOn;
        // Volume is all or nothing: 1 when sound is on, 0 when it is off.
        AudioListener.volume = soundOn ? 1 : 0;
        btnSound.GetComponent<Image>().sprite = soundOn ? SpriteSoundOn : SpriteSoundOff;
    }

    /// <summary>
    /// Toggle the sound state off/on
    /// </summary>
    private void OnClickSound() {
        // The saved setting is toggled first, then re-read, so the icon and volume follow the new
        // state.
        Singleton<SoundManager>.Instance.changeSoundState();
        checkSoundState();
    }
}
