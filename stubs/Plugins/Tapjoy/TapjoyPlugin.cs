// Stand-in for the Tapjoy plug-in: no offers; it prints that it connected.
using UnityEngine;

public static class TapjoyPlugin
{
    public static void RequestTapjoyConnect(string appId, string secretKey)
    {
        Debug.Log("Tapjoy: connected app " + appId + " (stand-in, no offers)");
    }
}
