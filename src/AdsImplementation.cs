/*
 * Contract for an ad backend: initialize it, check whether interstitials and banners are ready,
 * show an interstitial with a bool result callback, and show or hide the banner.
 */
using System;
using UnityEngine;

public interface AdsImplementation
{
    string AppID { get; }
    bool InterstitialIsReady { get; }
    bool BannerIsReady { get; }

    void Initialize();
    void ShowInterstitial(Action<bool> callback);
    void ShowBanner ();
    void HideBanner ();
}
