// Stands in for the RevMob SDK's fullscreen (interstitial) ads. RevMob answers through messages sent to the object named
// at Start. The network has no ad unless a test sets RevMob.TestHasAd, or a run ADS_AVAILABLE=1; a shown ad is closed
// at once, as by its viewer.
using System;
using System.Collections.Generic;
using UnityEngine;

public class RevMob
{
    public static bool TestHasAd = Environment.GetEnvironmentVariable("ADS_AVAILABLE") == "1";
    public static int Shown;
    static string listenerName;

    public static RevMob Start(Dictionary<string, string> appIds, string gameObjectName)
    {
        listenerName = gameObjectName;
        return new RevMob();
    }

    public RevMobFullscreen CreateFullscreen()
    {
        var ad = new RevMobFullscreen { loaded = TestHasAd };
        Send(ad.loaded ? "RevMobAdDidReceive" : "RevMobAdDidFail");
        return ad;
    }

    internal static void Send(string message)
    {
        GameObject listener = GameObject.Find(listenerName);
        if (listener != null) listener.transform.BroadcastMessage(message, "fullscreen", SendMessageOptions.DontRequireReceiver);
    }
}

public class RevMobFullscreen
{
    internal bool loaded;

    public void Show()
    {
        if (!loaded) return;
        loaded = false;
        RevMob.Shown++;
        RevMob.Send("RevMobAdDisplayed");
        RevMob.Send("RevMobUserClosedTheAd");
    }
}
