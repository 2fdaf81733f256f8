// Stand-in for Prime31's GPGManager: the plug-in's events, raised by the PlayGameServices stand-in.
using System;

public class GPGManager
{
    public static event Action<string> authenticationSucceededEvent;
    public static event Action<string> authenticationFailedEvent;
    public static event Action<string> reloadDataForKeySucceededEvent;
    public static event Action<string> reloadDataForKeyFailedEvent;
    public static event Action userSignedOutEvent;

    internal static void RaiseAuthenticationSucceeded(string playerId)
    {
        if (authenticationSucceededEvent != null)
        {
            authenticationSucceededEvent(playerId);
        }
    }

    internal static void RaiseAuthenticationFailed(string error)
    {
        if (authenticationFailedEvent != null)
        {
            authenticationFailedEvent(error);
        }
    }

    internal static void RaiseReloadDataForKeySucceeded(string key)
    {
        if (reloadDataForKeySucceededEvent != null)
        {
            reloadDataForKeySucceededEvent(key);
        }
    }
}
