// Stand-in for the Chartboost ads SDK: shows no ads; it prints that it started.
using UnityEngine;

public static class Chartboost
{
    public static void init(string appId, string appSignature, string activityName, string appName, bool shouldRequestInterstitialsInFirstSession)
    {
        Debug.Log("Chartboost: started for app " + appId + " (stand-in, no ads)");
    }
}
