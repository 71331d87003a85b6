// Stands in for ELAN, Easy Local Android Notifications (ELANNotification, EnumTimeType): send() keeps a copy of the
// notification in ELANNotification.Sent and prints one line for it: a delay of TIME_IGNORE cancels the notification.
using System;
using System.Collections.Generic;

public enum EnumTimeType { TIME_IGNORE, TIME_MINUTES, TIME_HOURS }

public class ELANNotification
{
    public static readonly List<ELANNotification> Sent = new List<ELANNotification>();

    public int ID;
    public string message;
    public bool useSound;
    public bool useVibration;
    public EnumTimeType delayTypeTime;
    public long delay;

    public void send()
    {
        Sent.Add((ELANNotification)MemberwiseClone());
        Console.WriteLine("notification " + ID + (delayTypeTime == EnumTimeType.TIME_IGNORE ? " cancelled"
            : " in " + delay + (delayTypeTime == EnumTimeType.TIME_MINUTES ? " minutes" : " hours")) + ": " + message);
    }
}
