// Stand-in for the maker's ad mediation SDK (ZalreLia.AdMediation and its RGAdSupportManager front): no ad is ever available and none rewards.
using System;
using ZalreLia.AdMediation;
using ZalreLia.Utilities;

namespace ZalreLia.AdMediation
{
    public class AdRequestInfo
    {
        public string placement;
        public bool IsRequestSuccessfull, ShouldReleaseReward;
    }
}

public static class RGAdSupportManager
{
    // Only a test sets this; then a video is available and rewards.
    public static bool AdsAvailable;

    public static bool IsVideoAvailable(string placement) { return AdsAvailable; }

    public static void ShowVideoRewardAd(string placement, Action<AdRequestInfo> cb)
    {
        ZalreLiaLogs.Log("Ads: video " + placement + (AdsAvailable ? " shown" : " not available"));
        if (cb != null) cb(new AdRequestInfo { placement = placement, IsRequestSuccessfull = AdsAvailable, ShouldReleaseReward = AdsAvailable });
    }

    public static void ShowInterstitialAd(string placement) { ZalreLiaLogs.Log("Ads: no interstitial for " + placement); }
    public static void ShowInterstitialAd_Delay(string placement, float delay = 0f, Action onDone = null) { ShowInterstitialAd(placement); }
    public static void ResumeAudio() { }
}
