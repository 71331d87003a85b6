/// <summary>
/// Chooses the network in AdsManager; any value other than Heyzapp means RevMob's interstitial.
/// </summary>
public enum AdNetwork
{
    Heyzapp,
    Revmob
}
