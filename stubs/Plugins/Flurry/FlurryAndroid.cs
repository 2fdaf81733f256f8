// Stand-in for Prime31's Flurry plug-in on Android: no service; it prints that its session started.
using UnityEngine;

public static class FlurryAndroid
{
    public static void onStartSession(string apiKey, bool initializeInAppPurchases, bool enableTestAds)
    {
        Debug.Log("FlurryAndroid: session started for " + apiKey + " (stand-in, no service)");
    }
}
