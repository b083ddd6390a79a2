using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Handle the logics on the intro scene
/// </summary>
public class UIIntroControl : MonoBehaviour {
    /// <summary>
    /// Reference to the black screen animator
    /// </summary>
    public Animator AnimBlackScreen;

    /// <summary>
    /// Reference to the Panel Text
    /// </summary>
    public Animator AnimPanelText;

    /// <summary>
    /// Reference to the Panel wizard
    /// </summary>
    public Animator AnimPanelLake;

    /// <summary>
    /// Get the button component on the Panel text
    /// </summary>
    private Button m_btnText;

    /// <summary>
    /// Get the Text component on the Panel text
    /// </summary>
    private Text m_Text;

    private Animator m_animText;
    private int m_txtIterator;

    private bool m_isNextSceneLoading;

    private bool m_isWizardAppearing;

    /// <summary>
    /// Array contains the intro text
    /// </summary>
    private List<string> textList = new List<string>() { "intro_1", "intro_2", "intro_3", "intro_4"};

    void Start() {
        // The intro plays only once; after that the app goes straight to the section scene.
        if(Singleton<DataLoader>.Instance.UserProgress.IntroSceneIsPlayed) {
            OpenLevelScene();
            return;
        }
        m_btnText = AnimPanelText.GetComponentInChildren<Button>();
        m_btnText.onClick.AddListener(NextText);
        m_animText = m_btnText.GetComponentInChildren<Animator>();
        m_Text = m_btnText.GetComponentInChildren<Text>();
        AnimPanelText.Play("Show");
        m_txtIterator = 0;
        // The first line is shown right away and the iterator moves on, so the next tap shows
        // index 1.
        m_Text.text = Localizator.Get(textList[m_txtIterator]);
        ++m_txtIterator;
    }
	
    private void OpenLevelScene() {
        Singleton<DataLoader>.Instance.UserProgress.IntroSceneIsPlayed = true;
        Singleton<DataLoader>.Instance.SaveUserProgress();
        Singleton<AnalyticsManager>.Instance.EventFire(new ShowPageEvent() { Page = ShowPageEvent.ePageType.Islands });
        SceneManager.LoadScene("SectionScene");
    }

    private void NextText() {
        // Taps show lines 1 and 2 directly; at 3 the wizard appears before the last line; any tap
        // after that starts the scene change.
        if (m_txtIterator < 3) {
            SetNextText();
        } else if(m_txtIterator == 3) {
            // Taps while the wizard appears are ignored, so the last line is set only once.
            if (m_isWizardAppearing) return;
            m_isWizardAppearing = true;
            AnimPanelText.Play("Hide");
            AnimPanelLake.Play("wizardAppear");
            StartCoroutine(WaitForEndAnimation(AnimPanelLake, () => {
                SetNextText();
                AnimPanelText.Play("Show");
            }));
        } else {
            // Guards against repeated taps starting the exit animations and scene load more than
            // once.
            if (!m_isNextSceneLoading) {
                m_isNextSceneLoading = true;
                AnimPanelText.Play("Hide");
                AnimPanelLake.Play("wizardMove");
                StartCoroutine(WaitForEndAnimation(AnimPanelLake, () => {
                    AnimBlackScreen.Play("Hide");
                    StartCoroutine(WaitForEndAnimation(AnimBlackScreen, () => {
                        OpenLevelScene();
                    }));
                }));
            }
        }
    }

    private void SetNextText() {
        m_Text.text = Localizator.Get(textList[m_txtIterator]);
        ++m_txtIterator;
        // Restarts the Show animation from time 0 so each new line animates in again.
        m_animText.Play("Show", 0, 0);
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
