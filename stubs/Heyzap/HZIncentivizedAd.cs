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

    public static void fetch() { fetched = TestHasAd; }

    public static bool isAvailable() { return fetched; }

    public static void show()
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
