/// <summary>
/// Local notification broker. initializeDelays and initializeNotifications must both run before
/// any schedule or reset call.
/// </summary>
public interface INotifications
{
    void initializeDelays();
    void initializeNotifications();
    void resetAllNotifications();
    void scheduleEnergyNotification();
    int getEnergyDelay();
    void scheduleTimeNotifications();
}
