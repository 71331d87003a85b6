// Stands in for the JoysticketSDK rewards SDK (global JoysticketSDK): counts the instant rewards shown in RewardsShown.
public class JoysticketSDK
{
    public static JoysticketSDK Instance { get; } = new JoysticketSDK();
    public static int RewardsShown;

    public void ShowInstantReward() { RewardsShown++; }
}
