/*
 * Keeps the start time, retry count and quit flag for a challenge session and reports them as one
 * analytics event. Unlike RaceContext, its properties are plain and track no changes.
 */
using System;
using UnityEngine;

public static class RaceSessionContext
{
    public static void Reset()
    {
        RaceSessionStartTime = DateTime.MinValue;
        RetryCount = 0;
        QuitPressed = false;
    }
    
    public static DateTime RaceSessionStartTime { get; set; }
    public static int RetryCount { get; set; }
    public static bool QuitPressed { get; set; }
    
    public static void ReportRaceSessionEnded()
    {
        EndOfChallengeSession evt = new EndOfChallengeSession();
        evt.TimeSinceSessionStart   = ApplicationEventsListener.TimeSinceSessionStart().ToString();
        evt.LocalTimestamp          = DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture);
        // Uses UTC now, so the start time must be stored in UTC to give a true duration.
        evt.TimeInChallengeSession  = (DateTime.UtcNow - RaceSessionStartTime).ToString();
        evt.ChallengeID             = ChallengeContext.CurrentChallenge.NameID;
        evt.QuitPressed             = QuitPressed.ToString();
        evt.RetryCount              = RetryCount.ToString();
        // Invariant culture keeps the format independent of device locale.
        evt.ChallengeSessionStartTimestamp        = RaceSessionStartTime.ToString(System.Globalization.CultureInfo.InvariantCulture);
        
        AnalyticsManager.LogEvent<EndOfChallengeSession>(evt);
    }
}
