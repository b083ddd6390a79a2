using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Inherit the dialogs logics
/// </summary>
public class UIDialogTutorial : UIDialogBase {
    /// <summary>
    /// Reference to the play button
    /// </summary>
    public Button btnPlay;

    /// <summary>
    /// Reference of all tutorial object
    /// </summary>
    public GameObject[] Tutorials;

    /// <summary>
    /// Parent gameplay
    /// </summary>
    private GameScript m_gameScript;

    /// <summary>
    /// Show the dialog and init buttons
    /// </summary>
    public void Show(GameScript gscript, string tutor) {
        Show();
        m_gameScript = gscript;

        // Reset all tutorial object reference
        for(int i = 0; i < Tutorials.Length; ++i) {
            // All tutorials are hidden first so only the requested one shows.
            Tutorials[i].SetActive(false);
        }

        // Get gameobject and display if found
        GameObject tobj = Tutorials.Where(x => x.name.Equals(tutor)).FirstOrDefault();
        if(tobj != null) {
            tobj.gameObject.SetActive(true);
        } else {    // Close the dialog tutorial if tutor not found
            // An unknown tutorial name closes the dialog right away and unpauses the game, so play
            // is never left paused.
            OnClickPlay();
        }

        // Play button listener
        btnPlay.onClick.RemoveAllListeners();
        btnPlay.onClick.AddListener(OnClickPlay);
    }

    private void OnClickPlay() {
        Singleton<SoundManager>.Instance.PlayClickSound();
        Hide();
        // Unpauses the game that OpenDialogTutorial paused before showing this dialog.
        m_gameScript.Pause = false;
    }
}
