// Stands in for the Heyzap SDK <= 9.x rewarded video (global HZIncentivizedAd). The network has no ad unless a test sets
// HZIncentivizedAd.TestHasAd; the viewer's side is played by a test calling Emit(adState, adTag), which reaches the
// listener as Heyzap's callbacks would ("incentivized_result_complete", "hide", ...). A run with ADS_AVAILABLE=1 has an
// ad, and a shown video is watched to its end at once: the next frame reports it complete, then hidden.
using System;
using UnityEngine;

public class HZIncentivizedAd
{
    public delegate void AdDisplayListener(string adState, string adTag);

    static readonly bool s_adsAvailable = Environment.GetEnvironmentVariable("ADS_AVAILABLE") == "1";
    public static bool TestHasAd = s_adsAvailable;
    public static int Shown;
    static AdDisplayListener listener;
    static bool fetched;

    public static void setDisplayListener(AdDisplayListener listener) { HZIncentivizedAd.listener = listener; }

    public static void fetch(string tag = null) { fetched = TestHasAd; }

    public static bool isAvailable(string tag = null) { return fetched; }

    public static void show(string tag = null)
    {
        if (!fetched) return;
        fetched = false;
        Shown++;
        if (s_adsAvailable) new GameObject("HZIncentivizedAd").AddComponent<HZViewer>().adTag = tag;
    }

    public static void Emit(string adState, string adTag)
    {
        if (listener != null) listener(adState, adTag);
    }
}

// The viewer of a run's video: Heyzap's callbacks come on a frame after show().
class HZViewer : MonoBehaviour
{
    internal string adTag;

    void Update()
    {
        HZIncentivizedAd.Emit("incentivized_result_complete", adTag);
        HZIncentivizedAd.Emit("hide", adTag);
        Destroy(gameObject);
    }
}

// Stands in for the Heyzap SDK's start call: nothing to set up here.
public static class HeyzapAds
{
    public const int FLAG_NO_OPTIONS = 0;

    public static void start(string publisherId, int options) { }
}
