/*
 * Connects the game's ad interface to the Appodeal SDK. Initialize turns on test mode and debug
 * logging in debug builds. It then starts interstitial, banner and rewarded-video ads with AppID
 * and registers this object for interstitial and banner callbacks. ShowInterstitial starts a
 * coroutine that makes a fresh ResponseAds and polls it once per frame. onInterstitialClosed marks
 * that response closed and finished, which the coroutine reports as true, while a failed show
 * marks it closed only, reported as false. The single shared m_responseAds field links the SDK
 * callback to the waiting coroutine.
 */
using System;
using System.Collections;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using UnityEngine;

public class AdsAppodeal : MonoBehaviour, AdsImplementation, IInterstitialAdListener, IBannerAdListener
{
    private ResponseAds m_responseAds;
    /// <summary>
    /// Cached so every polling step yields the same instance instead of allocating one per frame.
    /// </summary>
    private WaitForEndOfFrame m_waitForEndFrameCoroutine = new WaitForEndOfFrame();

    public bool InterstitialIsReady
    {
        get
        {
            // Logs on every read, including the one inside ShowInterstitial.
            var ready = Appodeal.isLoaded(Appodeal.INTERSTITIAL);
            Debug.Log("APPODEAL: Interstitial is ready: " + ready);
            return ready;
        }
    }

    public bool BannerIsReady
    {
        get { return Appodeal.isLoaded(Appodeal.BANNER); }
    }

    public string AppID
    {
        // Read from the DataLoader singleton's GarlevanData on each access.
        get { return Singleton<DataLoader>.Instance.GarlevanData.APPODEAL_ADS_APP_ID_ANDROID; }
    }

    public void Initialize()
    {
        Appodeal.setTesting(Debug.isDebugBuild);
        Appodeal.setLogLevel(Debug.isDebugBuild ? Appodeal.LogLevel.Debug : Appodeal.LogLevel.None);
        Appodeal.initialize(AppID, Appodeal.INTERSTITIAL | Appodeal.BANNER | Appodeal.REWARDED_VIDEO);
        Appodeal.setInterstitialCallbacks(this);
        Appodeal.setBannerCallbacks(this);
    }

    public void ShowInterstitial(Action<bool> callback)
    {
        Debug.Log("APPODEAL Ads: Show Interstitial");
        if (InterstitialIsReady)
        {
            // StartCoroutine runs the coroutine up to its first yield at once, so m_responseAds
            // already exists when Appodeal.show returns and the failure line below can mark it.
            StartCoroutine(WaitAdsResponseCoroutine(callback));
            // A show that fails closes the response unfinished, so the callback gets false.
            if (!Appodeal.show(Appodeal.INTERSTITIAL)) m_responseAds.closed = true;
        }
        else
        {
            // Not loaded: the caller gets false at once, with no coroutine started.
            if (callback != null)
                callback(false);
        }
    }

    /// <summary>
    /// Waits frame by frame until onInterstitialClosed, or a failed show, marks the response as
    /// closed.
    /// </summary>
    IEnumerator WaitAdsResponseCoroutine(Action<bool> callback)
    {
        m_responseAds = new ResponseAds();
        while (!m_responseAds.closed)
        {
            yield return m_waitForEndFrameCoroutine;
        }

        if (callback != null)
        {
            Debug.Log("APPODEAL Ads: Ads Response Success: " + m_responseAds.Success);
            callback(m_responseAds.Success);
        }

        // Cleared so a later onInterstitialClosed with no show in progress finds null and does
        // nothing.
        m_responseAds = null;
    }

    public void ShowBanner()
    {
        Debug.Log("APPODEAL Ads: Show Banner!");
        Appodeal.show(Appodeal.BANNER_BOTTOM);
    }

    public void HideBanner()
    {
        Debug.Log("APPODEAL Ads: Hide Banner!");
        Appodeal.hide(Appodeal.BANNER);
    }


    public void onInterstitialLoaded(bool isPrecache)
    {
        Debug.Log("APPODEAL Ads: Interstitial Loaded!");
    }

    public void onInterstitialFailedToLoad()
    {
        Debug.Log("APPODEAL Ads: Interstitial Failed To Load!");
    }

    public void onInterstitialShown()
    {
        Debug.Log("APPODEAL Ads: Interstitial Shown!");
    }

    public void onInterstitialClosed()
    {
        Debug.Log("APPODEAL Ads: Interstitial Closed!");
        // Null when no interstitial started through ShowInterstitial is waiting.
        if (m_responseAds != null)
        {
            m_responseAds.closed = true;
            m_responseAds.finished = true;
        }
    }

    public void onInterstitialClicked()
    {
        Debug.Log("APPODEAL Ads: Interstitial Clicked!");
    }

    public void onBannerLoaded(bool isPrecache)
    {
        Debug.Log("APPODEAL Ads: Banner loaded!");
    }

    public void onBannerFailedToLoad()
    {
        Debug.Log("APPODEAL Ads: Banner failed to load!");
    }

    public void onBannerShown()
    {
        Debug.Log("APPODEAL Ads: Banner shown!");
    }

    public void onBannerClicked()
    {
        Debug.Log("APPODEAL Ads: Banner clicked!");
    }

    /// <summary>
    /// Per-show result: closed ends the wait, and Success needs finished as well, so a closed-only
    /// response yields false.
    /// </summary>
    private class ResponseAds
    {
        public bool closed;
        public bool finished;

        public bool Success
        {
            get { return closed && finished; }
        }
    }
}
