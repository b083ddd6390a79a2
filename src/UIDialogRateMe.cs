/*
 * Runs a star rating. The first tap on a star marks the rating done and saves progress. It then
 * lights the stars up to the tapped one, opens the store page, fires an analytics event with the
 * star count and hides the dialog.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Handle rate me logics
/// </summary>
public class UIDialogRateMe : UIDialogBase {
    public Sprite SpriteStarLight;

    public Button btnClose;

    private UIRateMeStars[] btnStars;


    protected override void Awake() {
        base.Awake();
        // Passing true also finds inactive star children, and Start then gives each star its array
        // index as its id.
        btnStars = GetComponentsInChildren<UIRateMeStars>(true);
    }

    protected override void Start() {
        base.Start();

        for(int i = 0; i < btnStars.Length; ++i) {
            btnStars[i].Init(OnRateMeClick, i);
        }

        btnClose.onClick.AddListener(Hide);
    }

    private void OnRateMeClick(int btnid) {
        // A second star tapped while the first lights up is ignored.
        if (Singleton<DataLoader>.Instance.UserProgress.RateMeDone) return;
        Singleton<SoundManager>.Instance.PlayClickSound();
        Singleton<DataLoader>.Instance.UserProgress.RateMeDone = true;
        Singleton<DataLoader>.Instance.SaveUserProgress();
        StartCoroutine(LightStars(btnid));
    }

    private IEnumerator LightStars(int btnid) {
        // Tapping the third star (btnid 2) lights indices 0 to 2, 0.2 seconds apart, and reports
        // Stars = 3.
        for (int i = 0; i <= btnid; ++i) {
            btnStars[i].Light(SpriteStarLight);
            yield return new WaitForSeconds(0.2f);
        }

        yield return new WaitForSeconds(0.3f);
        Application.OpenURL(Singleton<DataLoader>.Instance.GarlevanData.StoreAppURL);
        Singleton<AnalyticsManager>.Instance.EventFire(new RateMeClickEvent() { Intent = RateMeClickEvent.eIntent.Rate, Stars = btnid + 1 });
        Hide();
    }
}
