// Stand-in for the AppsFlyer SDK for Unity: what it is sent is logged.
using System.Collections.Generic;
using UnityEngine;

public static class AppsFlyer
{
    public static void setAppID(string appID)
    {
        Debug.Log("[AppsFlyer] app id " + appID);
    }

    public static void trackAppLaunch()
    {
        Debug.Log("[AppsFlyer] app launch");
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        string line = "[AppsFlyer] event " + eventName;
        foreach (KeyValuePair<string, string> pair in eventValues)
        {
            line += " " + pair.Key + "=" + pair.Value;
        }
        Debug.Log(line);
    }
}
