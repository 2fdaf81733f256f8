/*
 * Twenty-two byte keys for a user's cup instance, numbered 0 to 21 in declared order; inserting a
 * member renumbers all later keys.
 */
namespace MicroF1.GameData.HashtableFields
{
    public enum UserCupInstanceKeys : byte
    {
        CupID,
        CupInstanceID,
        InstanceState,
        RacedMask,
        TotalTime,
        Wins,
        Podiums,
        UserState,
        Participating,
        Rank,
        CurrentRaceIndex,
        NextScheduledRace,
        Points,
        UserID,
        DisplayName,
        CupTable,
        StartTime,
        EndTime,
        FirstRaceIndex,
        RewardsCalculated,
        RaceResults,
        TeamName,
    }
}
