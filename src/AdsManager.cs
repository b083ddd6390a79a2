/*
 * Shows and hides ads through an AdsImplementation component that Awake adds to this GameObject
 * and Start initializes. Banners are shown after every scene load. If the in-app store is not
 * initialized yet, the banner waits for InAppManager's OnInitialize, because NoAdsIsPurchased
 * reads false until the store is ready. Interstitials also need network, no remove-ads purchase
 * and the pacing rule in InterstitialAdsTimeIsOver. A successful interstitial stores the UTC time
 * in PlayerPrefs through AdsLastSeen.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// <summary>
/// Прослойка для работы с монетизацией игры
/// </summary>
public class AdsManager : Singleton<AdsManager>
{
    /// <summary>
    /// PlayerPrefs key under which AdsLastSeen keeps its timestamp as an invariant-culture string.
    /// </summary>
    const string m_keyLastSeen = "ads_last_seen";

    /// <summary>
    /// Экземпляр самой монетизации
    /// </summary>
    private AdsImplementation m_implementation;


    /// <summary>
    /// Свойство - куплены ли монетизации
    /// </summary>
    public bool NoAdsIsPurchased
    {
        // True only after the store is initialized and the remove-ads product has a receipt;
        // before initialization InAppManager answers false.
        get { return InAppManager.Instance.IsInAppPurchased(eInAppType.RemoveAds); }
    }


    public DateTime AdsLastSeen
    {
        get
        {
            // With nothing stored yet, DateTime.MinValue stands for "never seen".
            if (!PlayerPrefs.HasKey(m_keyLastSeen))
                return DateTime.MinValue;

            var lastAdsTime = PlayerPrefs.GetString(m_keyLastSeen, string.Empty);
            // Parsed with the invariant culture used by ToString in the setter, so a change of
            // locale between sessions still reads it.
            return DateTime.Parse(lastAdsTime, CultureInfo.InvariantCulture);
        }
        set
        {
            PlayerPrefs.SetString(m_keyLastSeen, value.ToString(CultureInfo.InvariantCulture));
            // Save writes the preference to storage at once instead of waiting for the application
            // to quit.
            PlayerPrefs.Save();
        }
    }


    /// <summary>
    /// Свойство - есть ли интернет соединение
    /// </summary>
    public bool InternetIsReachable
    {
        // Any reachability other than NotReachable, carrier data or local network, counts as
        // online.
        get { return Application.internetReachability != NetworkReachability.NotReachable; }
    }

    /// <summary>
    /// Свойство - готов ли интерстешл к показу
    /// </summary>
    public bool InterstitialIsReady
    {
        get
        {
            // The null check covers calls made before Awake has created the implementation.
            return m_implementation != null && m_implementation.InterstitialIsReady && InterstitialAdsTimeIsOver;
        }
    }

    public bool BannerIsReady
    {
        get { return m_implementation != null && m_implementation.BannerIsReady; }
    }

    public bool InterstitialAdsTimeIsOver
    {
        get
        {
            var loader = DataLoader.Instance;
            // Looks up the level whose ID is ADS_INTERSTITIAL_MIN_LEVEL in section 1; its State
            // must be true before any interstitial is allowed.
            GameSection section = loader.UserProgress.GetSection(1);
            GameLevel level =
                (section.Levels.Where(x => x.ID == loader.GameSettings.ADS_INTERSTITIAL_MIN_LEVEL)).
                    FirstOrDefault();

            Debug.Log(string.Format("Ads Manager: Interstitial time is over: state={0}, gamecount={1}, span={2}.", level.State,
                loader.UserProgress.GamePlayedCount,
                loader.GameSettings.ADS_INTERSTITIAL_LEVEL_SPAN));

            int playedCount = loader.UserProgress.GamePlayedCount;
            int span = loader.GameSettings.ADS_INTERSTITIAL_LEVEL_SPAN;
            // With span 3, played counts 3, 6 and 9 pass while 4 and 5 do not.
            return level.State && playedCount%span == 0;
        }
    }

    void Awake()
    {
        // Start initializes this implementation, so the implementation exists before any Start
        // runs.
        m_implementation = gameObject.AddComponent<AdsAppodeal>();

        // Subscribed here and removed again in OnDestroy.
        SceneManager.sceneLoaded += SceneManager_SceneLoaded;
    }

    protected void Start()
    {
        m_implementation.Initialize();
    }

    void SceneManager_SceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // While the store is not ready, a remove-ads buyer would read as not purchased, so the
        // banner is deferred to OnInAppInit.
        if (InAppManager.Instance.IsInitialized() == false)
        {
            InAppManager.Instance.OnInitialize += OnInAppInit;
        }
        else
        {
            ShowBanner();
        }
    }

    void OnInAppInit()
    {
        // Removes itself before showing the banner, so one subscription triggers one banner call.
        InAppManager.Instance.OnInitialize -= OnInAppInit;
        ShowBanner();
    }

    /// <summary>
    /// Показывает интерстэйл
    /// </summary>
    public void ShowInterstitial(Action<bool> callback = null)
    {
        Debug.Log("VIDEO ADS: show interstitial video!");

        // If any condition fails, the callback gets false at once and nothing is shown.
        if (InterstitialIsReady && InternetIsReachable && !NoAdsIsPurchased)
        {
            // Hides the banner before handing over to the implementation's interstitial.
            m_implementation.HideBanner();
            m_implementation.ShowInterstitial(success =>
            {
                Debug.Log("VIDEO ADS: interstitial shown! success: " + success);
                // Only a successful show updates the timestamp; the caller's callback receives the
                // same flag either way.
                if (success) AdsLastSeen = DateTime.UtcNow;
                if (callback != null) callback(success);
            });
        }
        else
        {
            Debug.Log("VIDEO ADS: video not available!");

            if (callback != null) callback(false);
            return;
        }
    }

    /// <summary>
    /// Показывает баннер
    /// </summary>
    public void ShowBanner()
    {
        // No banner in the intro scene; the name comparison is exact and case-sensitive.
        if (SceneManager.GetActiveScene().name.Equals("IntroScene"))
            return;
        Debug.Log("VIDEO ADS: show banner!");

        // A remove-ads purchase hides any banner already shown; otherwise a banner is shown only
        // when one is ready and the device is online.
        if (NoAdsIsPurchased)
        {
            m_implementation.HideBanner();
        }
        else if (BannerIsReady && InternetIsReachable)
        {
            m_implementation.ShowBanner();
        }
    }


    /// <summary>
    /// Скрывает баннер
    /// </summary>
    public void HideBanner()
    {
        Debug.Log("VIDEO ADS: hide banner!");

        m_implementation.HideBanner();
    }


    protected override void OnDestroy()
    {
        // Unsubscribes from the static sceneLoaded event so it stops calling this destroyed
        // manager.
        SceneManager.sceneLoaded -= SceneManager_SceneLoaded;

        base.OnDestroy();
    }
}
