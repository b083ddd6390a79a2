/*
 * Toggles sound from one button: each click asks the sound manager to change state, then reads the
 * saved setting to mute or unmute audio and set the matching sprite.
 */
using UnityEngine.UI;
using UnityEngine;

public class UIPauseMenu: MonoBehaviour{
    
    public  Sprite SpriteSoundOn;
    public  Sprite SpriteSoundOff;
    public  Button BtnSound;

    void Start() {
    }
    public void Show() {
        // Removing first keeps repeated Show calls from stacking duplicate listeners.
        BtnSound.onClick.RemoveListener(OnClickSound);
        BtnSound.onClick.AddListener(OnClickSound);
    }
    private void OnClickSound() {
        Singleton<SoundManager>.Instance.changeSoundState();
        checkSoundState();
    }

    public void checkSoundState() {
        bool soundOn = Singleton<DataLoader>.Instance.UserProgress.SoundOn;
        AudioListener.volume = (soundOn == true) ? 1 : 0;
        BtnSound.GetComponent<Image>().sprite = soundOn ? SpriteSoundOn : SpriteSoundOff;
    }
    
}
