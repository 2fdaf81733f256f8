using System;
using UnityEngine;

/// <summary>
/// Keeps the play session (its id, start time and the application state that the flow sets) and logs the
/// application's start, pause and quit to the analytics.
/// </summary>
public class ApplicationEventsListener : MonoBehaviour
{
    private static DateTime sm_sessionStart = DateTime.UtcNow;
    private static DateTime sm_lastPauseEvent = DateTime.UtcNow;

    public static string CurrentSessionState { get; set; }
    public static string CurrentSessionID { get; private set; }

    public static TimeSpan TimeSinceSessionStart()
    {
        return DateTime.UtcNow - sm_sessionStart;
    }

    public static void LogGameCenterAccessed()
    {
        AnalyticsManager.LogEvent(new GameCenterAccessed { TotalStarsEarned = ChallengeContext.CurrentListOfChallenges.QuerryAllStars().ToString() });
    }

    /// <summary>The options as the player leaves the options screen.</summary>
    public static void LogOptionsEvent()
    {
        AnalyticsManager.LogEvent(new GAME_Options
        {
            Hand = UserProfile.IsLeftHanded ? "Left" : "Right",
            Tilt = UserProfile.IsGyroOn.ToString(),
            Sound = UserProfile.IsSoundOn.ToString(),
            SteeringMethod = UserProfile.DirectControls ? "Direct" : "Assisted",
            SubID = CurrentSessionID
        });
    }

    private void Start()
    {
        sm_sessionStart = sm_lastPauseEvent = DateTime.UtcNow;
        CurrentSessionID = Guid.NewGuid().ToString();
        AnalyticsManager.LogEvent(new AppStartEvent
        {
            OS = SystemInfo.operatingSystem,
            SubID = CurrentSessionID,
            Locale = Application.systemLanguage.ToString(),
            TimeZone = TimeZoneInfo.Local.Id
        });
    }

    private void OnApplicationPause(bool paused)
    {
        AnalyticsManager.LogEvent(new AppPauseEvent
        {
            Paused = paused.ToString(),
            CurrentApplicationState = CurrentSessionState,
            TimeSinceSessionStart = TimeSinceSessionStart().ToString(),
            TimeSinceLastPauseEvent = (DateTime.UtcNow - sm_lastPauseEvent).ToString(),
            SubID = CurrentSessionID
        });
        sm_lastPauseEvent = DateTime.UtcNow;
    }

    private void OnApplicationQuit()
    {
        AnalyticsManager.LogEvent(new AppQuitEvent
        {
            CurrentApplicationState = CurrentSessionState,
            TimeSinceSessionStart = TimeSinceSessionStart().ToString(),
            SubID = CurrentSessionID
        });
    }
}
