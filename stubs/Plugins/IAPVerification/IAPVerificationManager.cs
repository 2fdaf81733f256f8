// Stand-in for the IAP receipt verification SDK: no service (there are no paid receipts); it prints that it started.
using UnityEngine;

namespace IAPVerification
{
    public static class IAPVerificationManager
    {
        public static void Initialize(string appKey, string appName, string appVersion, int timeoutSeconds)
        {
            Debug.Log("IAPVerification: started for " + appName + " " + appVersion + " (stand-in, no service)");
        }
    }
}
