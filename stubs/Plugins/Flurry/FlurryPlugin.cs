// Stand-in for the Flurry analytics plug-in: no service; it keeps the events logged to it and prints them.
using System.Collections.Generic;
using UnityEngine;

public static class FlurryPlugin
{
    public static readonly List<KeyValuePair<string, string>> LoggedEvents = new List<KeyValuePair<string, string>>();

    public static void InitialiseFlurry(string apiKey, string userId, int age, string gender, bool secureTransport)
    {
    }

    public static void LogFlurryEvent(string eventName, string eventJson)
    {
        LoggedEvents.Add(new KeyValuePair<string, string>(eventName, eventJson));
        Debug.Log("Flurry event " + eventName + ": " + eventJson);
    }
}
