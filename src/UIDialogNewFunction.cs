using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handle the dialog for showing a new gameplay functions
/// </summary>
public class UIDialogNewFunction : UIDialogBase {
    /// <summary>
    /// Reference to the target count text
    /// </summary>
    public Text txtTarget;

    /// <summary>
    /// Reference to the play button
    /// </summary>
    public Button btnPlay;

    /// <summary>
    /// Reference to the main text
    /// </summary>
    public Text txtMessage;

    /// <summary>
    /// Keeps the Blink loop running; it is cleared when Play is pressed so the coroutine stops.
    /// </summary>
    private bool m_show;

    //============ Events =============
    /// <summary>
    /// Show the dialog and init buttons
    /// </summary>
    public void Show(string message, Action callback) {
        Show();
        m_show = true;
        txtMessage.text = message;
        // Each Show starts a new Blink coroutine; only clearing m_show ends them.
        StartCoroutine(Blink());

        btnPlay.onClick.RemoveAllListeners();
        btnPlay.onClick.AddListener(() => {
            Singleton<SoundManager>.Instance.PlayClickSound();
            Hide();
            m_show = false;
            if (callback != null) {
                callback();
            }
        });
    }

    /// <summary>
    /// Blink the target text
    /// </summary>
    private IEnumerator Blink() {
        // The text toggles every half second while the dialog is shown, and is left visible once
        // the loop ends.
        while (m_show) {
            yield return new WaitForSeconds(0.5f);
            txtTarget.gameObject.SetActive(!txtTarget.gameObject.activeSelf);
        }
        txtTarget.gameObject.SetActive(true);
    }
}
