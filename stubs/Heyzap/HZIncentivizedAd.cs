// Stands in for the Heyzap SDK <= 9.x rewarded video (global HZIncentivizedAd). The network has no ad unless a test sets
// HZIncentivizedAd.TestHasAd; the viewer's side is played by a test calling Emit(adState, adTag), which reaches the
// listener as Heyzap's callbacks would ("incentivized_result_complete", "hide", ...).
public class HZIncentivizedAd
{
    public delegate void AdDisplayListener(string adState, string adTag);

    public static bool TestHasAd;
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
    }

    public static void Emit(string adState, string adTag)
    {
        if (listener != null) listener(adState, adTag);
    }
}

// Stands in for the Heyzap SDK's start call: nothing to set up here.
public static class HeyzapAds
{
    public const int FLAG_NO_OPTIONS = 0;

    public static void start(string publisherId, int options) { }
}
