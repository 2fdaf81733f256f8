/*
 * Starts the mobile build's third-party services when the component's first frame begins: ads, an
 * analytics session, push notifications, purchase verification and, only when running on Android,
 * a further connect request. Everything runs once in Start, and Update does nothing.
 */
using UnityEngine;

using IAPVerification;

public class SDKInitialization : MonoBehaviour
{

    const string CHARTBOOST_ANDROID_APP_ID = "YOUR_CHARTBOOST_APP_ID";
    const string CHARTBOOST_ANDROID_APP_SIGNATURE = "YOUR_CHARTBOOST_APP_SIGNATURE";

    /// <summary>
    /// Passed to the purchase-verification setup as the game version; because it is a public field,
    /// a value set in the Inspector replaces this default.
    /// </summary>
    public string gameVersionAndroid = "1.0.7";
   


    // Use this for initialization
    void Start()
    {
        Chartboost.init(CHARTBOOST_ANDROID_APP_ID, CHARTBOOST_ANDROID_APP_SIGNATURE, string.Empty, string.Empty, true);
        FlurryAndroid.onStartSession("YOUR_FLURRY_API_KEY", true, true);

        // Start push notifications
        PushNotificationManager.Initialize("YOUR_PUSH_SENDER_ID", "YOUR_APP_KEY");
        // Registration comes after Initialize in the same call sequence.
        PushNotificationManager.RegisterForPushNotifications();

        // Initialize the IAP verification manager
        IAPVerificationManager.Initialize("YOUR_APP_KEY", "F1 Challenge Android", gameVersionAndroid, 15);

        // Initialize tapjoy
        if (Application.platform == RuntimePlatform.Android)
        {
            Debug.Log("TapjoyPlugin.RequestTapjoyConnect");
            TapjoyPlugin.RequestTapjoyConnect("YOUR_TAPJOY_APP_ID", "YOUR_TAPJOY_SECRET_KEY");
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
