/*
 * Holds the static state of the current race and reports it to analytics when a challenge ends.
 * Every property setter raises a shared dirty flag when its value actually changes. The quest data
 * source exposes that flag to the quest system and clears it on request, so quests can tell
 * whether race data changed since the last frame. Reset returns each value to its default.
 * ReportChallengeEnded turns these values and the current challenge into four linked analytics
 * events.
 */
using System;
using UnityEngine;

public static class RaceContext
{
    private static DateTime sm_raceStartTime = DateTime.MinValue;
    private static int      sm_initialStars  = 0;
    private static int      sm_overtakesCount = 0;
    private static int      sm_starsThisRun  = 0;
    private static int      sm_retryCount    = 0;
    private static bool     sm_quitPressed   = false;
    private static bool     sm_challengeFinished = false;

    public static DateTime RaceStartTime
    {
        get 
        { 
            return sm_raceStartTime;
        }
        
        set
        {
            // The flag is ORed, so once set it stays set until the data source clears it;
            // assigning the same value leaves it unchanged.
            HasUpdated |= (sm_raceStartTime != value);

            sm_raceStartTime = value;
        }
    }

    public static int InitialStars
    {
        get 
        { 
            return sm_initialStars;
        }
        
        set
        {
            HasUpdated |= (sm_initialStars != value);

            sm_initialStars = value;
        }
    }

    public static int OvertakesCount
    {
        get 
        { 
            return sm_overtakesCount;
        }
        
        set
        {
            HasUpdated |= (sm_overtakesCount != value);

            sm_overtakesCount = value;
        }
    }

    public static int StarsThisRun
    {
        get 
        { 
            return sm_starsThisRun;
        }
        
        set
        {
            HasUpdated |= (sm_starsThisRun != value);

            sm_starsThisRun = value;
        }
    }

    public static int RetryCount
    {
        get 
        { 
            return sm_retryCount;
        }
        
        set
        {
            HasUpdated |= (sm_retryCount != value);

            sm_retryCount = value;
        }
    }

    public static bool QuitPressed
    {
        get
        {
            return sm_quitPressed;
        }

        set
        {
            HasUpdated |= (sm_quitPressed != value);

            sm_quitPressed = value;
        }
    }

    public static bool ChallengeFinished
    {
        get 
        {
            return sm_challengeFinished;
        }

        set
        {
            HasUpdated |= (sm_challengeFinished != value);

            sm_challengeFinished = value;
        }
    }

    /// <summary>
    /// Shared by all setters and read only through the quest data source.
    /// </summary>
    private static bool HasUpdated { get; set; }

    /// <summary>
    /// Goes through the setters, so resetting from non-default values also raises the dirty flag.
    /// </summary>
    public static void Reset()
    {
        RaceStartTime = DateTime.MinValue;
        InitialStars  = 0;
        OvertakesCount = 0;
        StarsThisRun  = 0;
        RetryCount    = 0;
        QuitPressed   = false;
        ChallengeFinished = false;
    }

    public static void ReportChallengeEnded()
    {
        string subID;
        // One fresh identifier per report, written into all four events so they can be joined
        // later.
        subID = Guid.NewGuid().ToString();
       
        // Needs a current challenge and team in ChallengeContext; each event reads them again.
        EndOfRaceEvent1 evt = new EndOfRaceEvent1();
        
        evt.IsLefthanded            = UserProfile.IsLeftHanded.ToString();
        evt.VolumeLevel             = UNPCommon.Volume().ToString();
        evt.SoundMute               = (!UserProfile.IsSoundOn).ToString();
        evt.MusicMute               = (!UserProfile.IsMusicOn).ToString();
		evt.ChallengeID				= ChallengeContext.CurrentChallenge.NameID;
		// Invariant culture keeps the timestamp format the same on every device locale.
		evt.RaceStartTimestamp		= RaceStartTime.ToString(System.Globalization.CultureInfo.InvariantCulture);
		evt.SubID                   = subID;

        AnalyticsManager.LogEvent<EndOfRaceEvent1>(evt);
        
        EndOfRaceEvent2 evt2 = new EndOfRaceEvent2();
        evt2.TimeSinceSessionStart  = ApplicationEventsListener.TimeSinceSessionStart().ToString();
        evt2.LocalTimestamp         = DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture);
        // Measured from UTC now, so this gives the race length only when RaceStartTime was stored
        // in UTC; with the default minimum date it spans nearly the whole calendar.
        evt2.TimeInRace             = (DateTime.UtcNow - RaceStartTime).ToString();
        evt2.TrackID                = ChallengeContext.CurrentChallenge.TrackToLoad.Name;
        evt2.TeamName               = ChallengeContext.CurrentTeam.NameID;
        evt2.ChallengeID            = ChallengeContext.CurrentChallenge.NameID;
		evt2.RaceStartTimestamp		= RaceStartTime.ToString(System.Globalization.CultureInfo.InvariantCulture);
		evt2.SubID                  = subID;

        AnalyticsManager.LogEvent<EndOfRaceEvent2>(evt2);

        EndOfRaceEvent3 evt3 = new EndOfRaceEvent3();
        evt3.StarsEarnedPreviously  = InitialStars.ToString();
        evt3.StarsEarnedThisRun     = StarsThisRun.ToString();
        // Team and total star figures are queried from the current challenge list at report time,
        // not taken from values stored here.
        evt3.TeamStarsEarned        = ChallengeContext.CurrentListOfChallenges.QuerryTeamStars(ChallengeContext.CurrentTeam).ToString();
        evt3.TeamStarsRemaining     = ChallengeContext.CurrentListOfChallenges.QuerryTeamStarsRemaining(ChallengeContext.CurrentTeam).ToString();
        evt3.TotalStarsEarned       = ChallengeContext.CurrentListOfChallenges.QuerryAllStars().ToString();
        evt3.TotalStarsRemaining    = ChallengeContext.CurrentListOfChallenges.QuerryAllRemainingStars().ToString();
		evt3.ChallengeID			= ChallengeContext.CurrentChallenge.NameID;
        evt3.RaceStartTimestamp     = RaceStartTime.ToString(System.Globalization.CultureInfo.InvariantCulture);
        evt3.SubID                  = subID;
        
        AnalyticsManager.LogEvent<EndOfRaceEvent3>(evt3);
        
        EndOfRaceEvent4 evt4 = new EndOfRaceEvent4();
        evt4.ChallengeID            = ChallengeContext.CurrentChallenge.NameID;
        evt4.QuitPressed            = QuitPressed.ToString();
        evt4.RetryCount             = RetryCount.ToString();
        evt4.RaceStartTimestamp     = RaceStartTime.ToString(System.Globalization.CultureInfo.InvariantCulture);
        evt4.SubID                  = subID;
        
        AnalyticsManager.LogEvent<EndOfRaceEvent4>(evt4);
    }
    
    /// <summary>
    /// Nested so it can reach the private flag; the quest system sees only this interface.
    /// </summary>
    private class EndOfChallengeDataSource : IQuestDataSource
    {
        #region IQuestDataSource Members
        void IQuestDataSource.ClearPerFrameData()
        {
            // Clearing here ends the updated state of every property at once.
            HasUpdated = false;
        }

        bool IQuestDataSource.HasUpdated
        { 
            get
            {
                return HasUpdated;
            }
        }
        #endregion
    }

    /// <summary>
    /// One shared instance, which GetQuestDataSource returns on every call.
    /// </summary>
    private static IQuestDataSource QuestDataSource = new EndOfChallengeDataSource();
    
    public static IQuestDataSource GetQuestDataSource()
    {
        return QuestDataSource;
    }
}
