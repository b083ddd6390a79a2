// Stand-in for the Appodeal ads SDK: blank ads, shown and closed at once, each step a log line.
using AppodealAds.Unity.Common;
using UnityEngine;

namespace AppodealAds.Unity.Common
{
    public interface IInterstitialAdListener
    {
        void onInterstitialLoaded(bool isPrecache);
        void onInterstitialFailedToLoad();
        void onInterstitialShown();
        void onInterstitialClosed();
        void onInterstitialClicked();
    }
}

namespace AppodealAds.Unity.Api
{
    public class Appodeal
    {
        public const int INTERSTITIAL = 3;
        public const int BANNER = 4;
        public const int BANNER_BOTTOM = 8;
        public const int REWARDED_VIDEO = 128;

        public enum LogLevel
        {
            None,
            Debug,
            Verbose
        }

        private static int s_loaded;
        private static bool s_testing;
        private static LogLevel s_logLevel;
        private static IInterstitialAdListener s_interstitial;
        private static IBannerAdListener s_banner;

        public static void setTesting(bool test) { s_testing = test; }

        public static void setLogLevel(LogLevel level) { s_logLevel = level; }

        public static void initialize(string appKey, int adTypes)
        {
            // Every requested type counts as loaded at once, where Appodeal loads ads over the
            // network.
            s_loaded = adTypes;
            Debug.Log("Appodeal: initialize " + appKey + ", testing=" + s_testing + ", log=" + s_logLevel);
            NotifyLoaded();
        }

        public static void setInterstitialCallbacks(IInterstitialAdListener listener)
        {
            s_interstitial = listener;
            if (isLoaded(INTERSTITIAL))
                listener.onInterstitialLoaded(false);
        }

        public static void setBannerCallbacks(IBannerAdListener listener)
        {
            s_banner = listener;
            if (isLoaded(BANNER))
                listener.onBannerLoaded(false);
        }

        public static bool isLoaded(int adTypes)
        {
            return (s_loaded & adTypes) == adTypes;
        }

        public static bool show(int adTypes)
        {
            if (adTypes == INTERSTITIAL && isLoaded(INTERSTITIAL))
            {
                Debug.Log("Appodeal: interstitial shown and closed");
                // Shown and closed arrive in the same call; in Appodeal the close comes only when
                // the user dismisses the ad.
                if (s_interstitial is not null)
                {
                    s_interstitial.onInterstitialShown();
                    s_interstitial.onInterstitialClosed();
                }
                return true;
            }
            if (adTypes == BANNER_BOTTOM && isLoaded(BANNER))
            {
                Debug.Log("Appodeal: banner shown");
                if (s_banner is not null)
                    s_banner.onBannerShown();
                return true;
            }
            return false;
        }

        public static void hide(int adTypes)
        {
            // Nothing is hidden and adTypes is ignored, unlike Appodeal.hide.
            Debug.Log("Appodeal: banner hidden");
        }

        private static void NotifyLoaded()
        {
            if (s_interstitial is not null && isLoaded(INTERSTITIAL))
                s_interstitial.onInterstitialLoaded(false);
            if (s_banner is not null && isLoaded(BANNER))
                s_banner.onBannerLoaded(false);
        }

        internal static void ResetStandIn()
        {
            s_loaded = 0;
            s_interstitial = null;
            s_banner = null;
        }
    }
}
