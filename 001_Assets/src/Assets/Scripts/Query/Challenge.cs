/*
 * Defines a challenge asset: race setup, goals, ghosts and feature flags, plus per-user records
 * (saved stars, best result, played flag) stored in the user profile under keys derived from
 * ChallengeID. CreateChallengeInstance builds a per-run Instance, which copies the goals, shifts
 * Duel targets by the ghost's finish time, and scores a results dictionary into stars.
 * UpdatePersonalBest turns a RaceResult into the mode's metric and keeps the smallest value.
 */
using System.Collections.Generic;
using Master.Operations;
using MicroF1.GameData;
using UnityEngine;

[System.Serializable]
public class Challenge : ScriptableObject
{
    /// <summary>
    /// Stars a challenge can award; ChallengeList treats a saved count equal to this as a completed
    /// challenge.
    /// </summary>
    public const int StarsPerChallenge = 3;
    /// <summary>
    /// Serialized goal list; the Goals property exposes it, and each Instance copies it.
    /// </summary>
    [HideInInspector] [SerializeField] private List<ChallengeGoal> GoalTargets;
    /// <summary>
    /// Set to a new GUID for each created object. It forms StorageKey, so changing it detaches the
    /// challenge from its stored records.
    /// </summary>
    [HideInInspector] public string ChallengeID = System.Guid.NewGuid().ToString();
    public GameObject CarBehaviour;
    public CarPhysicsPropertiesAsset CarHandling;
    /// <summary>
    /// StartPosition and EndPosition are the positions GetGhostTime searches for in the ghost
    /// recording; LapCount sets how many EndPosition searches it makes.
    /// </summary>
    public float StartPosition;
    public float EndPosition;
    public int LapCount;
    public string NameID;
    public int Order;

    public enum ChallengeMode
    {
        TimeTrial,
        Qualification,
        ChaseTheAce,
        Duel,
        GP,
        Tutorial
    }

    public ChallengeMode Mode;
    public int GlobalStarsRequirement;
    public int TeamStarsRequirement;
    public string FriendlyName;
    public TrackDefinition TrackToLoad;
    public string EventDate;
    public string EventDescID;
    public LicensedTeamAsset PlayerTeam;
    public int DriverID;
    public enum StartTypeDefinition
    {
        Default,
        StartGrid,
        WorldPosition,
        GhostRunoff,
    }
    
    [HideInInspector]
    public StartTypeDefinition StartType;
    [HideInInspector] public Vector3 WorldPosition;
    [HideInInspector] public int StartGridSlotIdx;
    [HideInInspector] public int GhostIndex;
    [HideInInspector] public int GhostReplaceTime;
    [HideInInspector] public bool HasPassedPreviousGates;
    [HideInInspector] public bool OnLapOne;
    public bool StartingInPit;
    
    [System.Flags]
    public enum ChallengeFeature
    {
        GhostCollisionEnabled = 1 << 0,
        KERSEnabled = 1 << 1,
        DRSEnabled = 1 << 2,
        SectorTimesEnabled = 1 << 3,
        GriefingChecksEnabled = 1 << 4,
        AllowReset = 1 << 5,
        IsRace = 1 << 6,
        GhostsPlayAtStartLine = 1 << 7,
        EnableCornerCuttingPenalties = 1 << 8,
        HasLeaderBoard = 1 << 9,
        SlipstreamingEnabled = 1 << 10,
    }

    [HideInInspector] public ChallengeFeature FeatureFlags;
    [HideInInspector] public int GhostId;

    /// <summary>
    /// Settings for one ghost racer; GhostId indexes the Ghosts list.
    /// </summary>
    [System.Serializable]
    public class GhostInformation
    {
        public enum TargetDiscSelection
        {
            None,
            Gold,
            Silver,
            Bronze,
        }
        
        public GhostRacer Ghost;
        public LicensedTeamAsset Team;
        public int DriverID;
        public int TimeOffset;
        public float TimeScale = 1.0f;
        public bool HasPassedPreviousGates;
        public bool OnLapOne;
        public TargetDiscSelection Disc;

        /// <summary>
        /// Copies every field, but Ghost is replaced by a new Instantiate copy, so the clone holds
        /// its own ghost object rather than sharing the original's.
        /// </summary>
        public GhostInformation Clone()
        {
            GhostInformation newInfo = new GhostInformation();
            newInfo.Team = Team;
            newInfo.TimeOffset = TimeOffset;
            newInfo.TimeScale = TimeScale;
            newInfo.HasPassedPreviousGates = HasPassedPreviousGates;
            newInfo.OnLapOne = OnLapOne;
            newInfo.Ghost = Instantiate(Ghost) as GhostRacer;
            newInfo.Disc = Disc;
            newInfo.DriverID = DriverID;

            return newInfo;
        }
    }

    public List<GhostInformation> Ghosts;

    /// <summary>
    /// Base of all profile keys: suffix _S holds saved stars, _B the best result and _P the played
    /// flag, for example "CH_" + ChallengeID + "_S".
    /// </summary>
    public string StorageKey
    {
        get
        {
            return "CH_" + ChallengeID;
        }
    }

    /// <summary>
    /// Cache for SavedStars; null means the profile has not been read yet, or the records were
    /// reset.
    /// </summary>
    int? m_savedStars = null;

    public string ChallengeModeStringID
    {
        get
        {
            switch (Mode)
            {
                case ChallengeMode.ChaseTheAce:
                    return "id_chase_the_ace";
                case ChallengeMode.Duel:
                    return "id_duel";
                case ChallengeMode.GP:
                    return "id_grand_prix";
                case ChallengeMode.Qualification:
                    return "id_qualification";
                case ChallengeMode.TimeTrial:
                    return "id_time_trial";
                case ChallengeMode.Tutorial:
                    return "id_tutorial";
                default:
                    return string.Empty;
            }
        }
    }

    /// <summary>
    /// Reads the profile once, with a default of 0, and caches the value. The setter writes both
    /// the profile and the cache.
    /// </summary>
    public int SavedStars
    {
        get
        {
            if (!m_savedStars.HasValue)
            {
                m_savedStars = UserProfile.GetInt(StorageKey + "_S", 0);
            }

            return m_savedStars.Value;
        }
        set
        {
            UserProfile.SetInt(StorageKey + "_S", value);
            m_savedStars = value;
        }
    }

    /// <summary>
    /// Tells a stored 0 apart from no record; SavedStars cannot, since both read as 0.
    /// </summary>
    public bool HasSavedStars()
    {
        return UserProfile.HasKey(StorageKey + "_S");
    }

    /// <summary>
    /// Smaller is better. With no record it reads int.MaxValue, so the first valid result always
    /// improves on it. Only UpdatePersonalBest writes it.
    /// </summary>
    public int BestGoal
    {
        get
        {
            return UserProfile.GetInt(StorageKey + "_B", int.MaxValue);
        }
        private set
        {
            UserProfile.SetInt(StorageKey + "_B", value);
        }
    }

    public bool HasBeenPlayed
    {
        get
        {
            return UserProfile.HasKey(StorageKey + "_P");
        }
        set
        {
            if (value)
            {
                UserProfile.SetInt(StorageKey + "_P", 1);
            }
            else
            {
                UserProfile.DeleteKey(StorageKey + "_P");
            }
        }
    }

    public string TitleStringID
    {
        get
        {
            return "id_" + NameID + "_title";
        }
    }

    public string IntroViewName = string.Empty;
    public string RaceStartViewName = string.Empty;
    public float GlobalGhostSpeedMultiplier = 1.0f;

    /// <summary>
    /// Maps the mode to a scoring rule: ChaseTheAce and GP both score by position, Tutorial by
    /// overtakes, and any other value falls back to lap time.
    /// </summary>
    public ChallengeGoal.GoalModeType GoalMode
    {
        get
        {
            switch(Mode)
            {
                case ChallengeMode.TimeTrial:
                    return ChallengeGoal.GoalModeType.LapTime;
                case ChallengeMode.Duel:
                    return ChallengeGoal.GoalModeType.Duel;
                case ChallengeMode.ChaseTheAce:
                    return ChallengeGoal.GoalModeType.Position;
                case ChallengeMode.GP:
                    return ChallengeGoal.GoalModeType.Position;
                case ChallengeMode.Qualification:
                    return ChallengeGoal.GoalModeType.Qualification;
                case ChallengeMode.Tutorial:
                    return ChallengeGoal.GoalModeType.Overtake;
            }

            return ChallengeGoal.GoalModeType.LapTime;
        }
    }

    public List<ChallengeGoal> Goals
    {
        get
        {
            return GoalTargets;
        }
    }

    /// <summary>
    /// Picks the metric for GoalMode and decides whether the run counts. It then stores the metric
    /// in BestGoal only if it is smaller, for example 64000 replaces a stored 65000. Returns true
    /// only on such an improvement.
    /// </summary>
    public bool UpdatePersonalBest(RaceResult newValue)
    {
        int value = int.MaxValue;
        bool isTime = false;

        bool valid = false;
        switch (GoalMode)
        {
            case ChallengeGoal.GoalModeType.Position:
            case ChallengeGoal.GoalModeType.Duel:
                // Position and Duel store the finishing position and need a finished race, so 1st
                // replaces a stored 3rd.
                value = newValue.FinishPosition;
                valid = newValue.State == UserRaceFinishReason.Finished;
                break;
            case ChallengeGoal.GoalModeType.Qualification:
                // Qualification runs are never valid, so nothing is recorded or posted for them.
                isTime = false;
                valid = false;
                break;
            case ChallengeGoal.GoalModeType.LapTime:
                // Lap time mode stores the fastest lap and needs at least one completed lap, even
                // if the race was not finished.
                value = newValue.FastestLap;
                isTime = true;
                valid = newValue.CompletedLapsCount > 0;
                break;
            case ChallengeGoal.GoalModeType.Overtake:
                value = newValue.Overtakes;
                isTime = false;
                valid = newValue.State == UserRaceFinishReason.Finished;
                break;
            default:
                value = newValue.FinishTime;
                isTime = true;
                valid = newValue.State == UserRaceFinishReason.Finished;
                break;
        }

        if (valid)
        {
            // Time-based results go to the leaderboard divided by 10 (integer division) on every
            // valid run, not only on a new best.
            if (isTime && !string.IsNullOrEmpty(LeaderBoardID()))
            {
                UserProfile.UpdateLeaderboard(LeaderBoardID(), value / 10);
            }

            if (BestGoal > value)
            {
                BestGoal = value;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Null unless the HasLeaderBoard flag is set, in which case the track supplies the ID.
    /// </summary>
    public string LeaderBoardID()
    {
        if( (FeatureFlags & ChallengeFeature.HasLeaderBoard) != 0)
        {
            return TrackToLoad.LeaderBoardID;
        }
        return null;
    }

    /// <summary>
    /// True once any best result has been stored, that is, after the first valid
    /// UpdatePersonalBest.
    /// </summary>
    public bool HasBeenCompleted
    {
        get
        {
            return UserProfile.HasKey(StorageKey + "_B");
        }
    }

    /// <summary>
    /// Clears the best result and stars but keeps the played flag; resetting the cache makes
    /// SavedStars reread the profile.
    /// </summary>
    public void ResetChallengeRecords()
    {
        UserProfile.DeleteKey(StorageKey + "_B");
        UserProfile.DeleteKey(StorageKey + "_S");
        m_savedStars = null;
    }

    public void RefreshGUID()
    {
        // Records saved under the old ID stay in the profile but are no longer read.
        ChallengeID = System.Guid.NewGuid().ToString();
    }

    /// <summary>
    /// Per-run view of a challenge. It holds its own goal targets adjusted for the run, and
    /// GhostMap, which maps a ghost index to the actor number of that ghost's race result.
    /// </summary>
    public class Instance
    {
        Challenge m_challenge;
        public List<ChallengeGoal> GoalTargets;
        public Dictionary<int, int> GhostMap = new Dictionary<int, int>();

        public Challenge Challenge
        {
            get
            {
                return m_challenge;
            }
            // Assigning rebuilds GoalTargets from the asset's goals; null leaves the list empty.
            // In Duel mode every target is shifted by the ghost's finish time, so a ghost time of
            // 90000 and a target of 500 give 90500.
            set
            {
                m_challenge = value;

                GoalTargets = new List<ChallengeGoal>();
                
                if( value != null )
                {
                    int timeOffset = 0;
                    if( m_challenge.GoalMode == ChallengeGoal.GoalModeType.Duel )
                    {
                        timeOffset = GetGhostTime( m_challenge, m_challenge.GhostId );
                    }

                    foreach( ChallengeGoal goal in m_challenge.GoalTargets )
                    {
                        GoalTargets.Add( GetGoalTarget( goal, timeOffset ) );
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new goal rather than editing the asset's, so the serialized targets stay
        /// unchanged.
        /// </summary>
        private ChallengeGoal GetGoalTarget( ChallengeGoal goal, int timeOffset )
        {
            ChallengeGoal adjustedGoal = new ChallengeGoal();
            adjustedGoal.NameID = goal.NameID;
            adjustedGoal.GoalTarget = goal.GoalTarget + timeOffset;
            
            return adjustedGoal;
        }

        /// <summary>
        /// Loads the ghost at its TimeScale times GlobalGhostSpeedMultiplier and finds the time at
        /// StartPosition. It then makes LapCount searches for EndPosition, each passing the
        /// previous out value as the third argument, and subtracts ScaledTrimStart. No ghost object
        /// gives 0; an index outside Ghosts throws.
        /// </summary>
        public static int GetGhostTime(Challenge challenge, int ghostID)
        {
            int ghostTime = 0;
            GhostInformation ghostInfo = challenge.Ghosts[ghostID];
            if( ghostInfo.Ghost != null )
            {
                ghostInfo.Ghost.LoadGhostData( ( ghostInfo.TimeScale * challenge.GlobalGhostSpeedMultiplier ) );
                int timeOffset;
                ghostInfo.Ghost.FindTimeAtPosition( challenge.StartPosition, out timeOffset, 0 ); 
                ghostTime = 0;
                // ghostTime is overwritten on each pass, so only the last search is kept; with
                // LapCount 0 it stays 0 before the trim is subtracted.
                for(int i = 0; i < challenge.LapCount; i++)
                {
                    int endTime = ghostInfo.Ghost.FindTimeAtPosition( challenge.EndPosition, out timeOffset, timeOffset );
                    ghostTime = endTime;
                }

                ghostTime -= ghostInfo.Ghost.ScaledTrimStart;
            }

            return ghostTime;
        }

        /// <summary>
        /// Counts the goals the local user met, then clamps to the Duel range. Example: 1 goal met
        /// with the ghost beaten gives min 3, so 3 stars; 3 goals met with the ghost ahead gives
        /// max 2, so 2. No local result gives 0.
        /// </summary>
        public int GetAchievedStarsCount(Dictionary<int, RaceResult> raceResults)
        {
            int starCount = 0;
            int minStars = int.MinValue;
            int maxStars = int.MaxValue;

            if( raceResults.ContainsKey( GameSession.Users.LocalUser.ActorNumber ) )
            {
                RaceResult localUserResults = raceResults[GameSession.Users.LocalUser.ActorNumber];
                GetValidStarRange( raceResults, localUserResults, out minStars, out maxStars );

                for (int i = 0; i < GoalTargets.Count; i++)
                {
                    if (IsGoalAchieved(i, raceResults, localUserResults))
                    {
                        starCount++;
                    }
                }
            }

            return Mathf.Clamp( starCount, minStars, maxStars );
        }

        /// <summary>
        /// Only Duel narrows the range: finishing behind the ghost caps stars at 2, and finishing
        /// ahead guarantees 3. A tie or a missing ghost result keeps the full range, and a GhostMap
        /// without GhostId throws.
        /// </summary>
        public void GetValidStarRange(Dictionary<int, RaceResult> raceResults, RaceResult localUserResult, out int min, out int max)
        {
            min = int.MinValue;
            max = int.MaxValue;

            if( m_challenge.Mode == Challenge.ChallengeMode.Duel )
            {
                int ghostActorNumber = GhostMap[m_challenge.GhostId];

                RaceResult ghostResult = null;
                if( raceResults.TryGetValue( ghostActorNumber, out ghostResult ) )
                {
                    if( ghostResult.FinishPosition < localUserResult.FinishPosition )
                    {
                        //loser
                        max = 2;
                    }
                    else if( ghostResult.FinishPosition > localUserResult.FinishPosition )
                    {
                        //winner
                        min = 3;
                    }
                }
            }
        }

        public bool IsGoalAchieved(int goalIndex, Dictionary<int, RaceResult> raceResults, RaceResult localRaceResults)
        {
            // Tutorial counts every goal as met, whatever the index; otherwise an index past
            // GoalTargets is not met.
            if (m_challenge.Mode == Challenge.ChallengeMode.Tutorial)
            {
                return true;
            }

            if (GoalTargets.Count > goalIndex)
            {
                ChallengeGoal targetGoal = GoalTargets[goalIndex];
                switch (this.Challenge.GoalMode)
                {
                    case ChallengeGoal.GoalModeType.Position:
                        return (localRaceResults.State == UserRaceFinishReason.Finished && localRaceResults.FinishPosition <= targetGoal.GoalTarget);
                    case ChallengeGoal.GoalModeType.Duel:
                    case ChallengeGoal.GoalModeType.Time:
                        // Duel and Time compare the finish time with the target, which for Duel
                        // already includes the ghost's time.
                        return (localRaceResults.State == UserRaceFinishReason.Finished && localRaceResults.FinishTime <= targetGoal.GoalTarget);
                    case ChallengeGoal.GoalModeType.LapTime:
                        return (localRaceResults.CompletedLapsCount > 0 && localRaceResults.FastestLap <= targetGoal.GoalTarget);
                    case ChallengeGoal.GoalModeType.Qualification:
                        // Qualification goals map to laps in reverse: with 3 goals, goal 0 checks
                        // LapTimes[2] and goal 2 checks LapTimes[0]. The lap must have been
                        // completed.
                        int lapTimeIndex = (GoalTargets.Count - goalIndex - 1);
                        return lapTimeIndex < localRaceResults.CompletedLapsCount && localRaceResults.LapTimes[lapTimeIndex] <= targetGoal.GoalTarget;
                    default:
                        break;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Each call returns a fresh Instance with an empty GhostMap; in Duel mode it reloads the ghost
    /// to recompute the targets.
    /// </summary>
    public Instance CreateChallengeInstance()
    {
        Instance challengeInstance = new Instance();
        challengeInstance.Challenge = this;
        return challengeInstance;
    }

    /// <summary>
    /// Unlocked when both star thresholds are met, or when the profile marks this challenge
    /// unlocked; IsUnlockedByStars skips the profile check.
    /// </summary>
    public bool IsUnlocked(int allStars, int teamStars)
    {
        return (GlobalStarsRequirement <= allStars && TeamStarsRequirement <= teamStars) || UserProfile.IsUnlocked(this);
    }

    public bool IsUnlockedByStars(int allStars, int teamStars)
    {
        return GlobalStarsRequirement <= allStars && TeamStarsRequirement <= teamStars;
    }
};
