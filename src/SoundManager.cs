/*
 * Plays the click, win and game-over sounds through AudioSources set in the inspector, and
 * switches the saved sound setting.
 */
using UnityEngine;

public class SoundManager : Singleton<SoundManager>
{

    public AudioSource ASClick;
    public AudioSource ASGameOver;
    public AudioSource ASLevelComplete;



    public void PlayClickSound()
    {
        ASClick.Play();
    }

    public void changeSoundState()
    {
        // The click plays before SoundOn flips; the flipped value is saved to user progress at
        // once.
        PlayClickSound();
        DataLoader.Instance.UserProgress.SoundOn = !DataLoader.Instance.UserProgress.SoundOn;
        DataLoader.Instance.SaveUserProgress();
    }

    public void PlaySoundWin()
    {
        ASLevelComplete.Play();
    }
    public void PlaySoundGameOver()
    {
        ASGameOver.Play();
    }
}
