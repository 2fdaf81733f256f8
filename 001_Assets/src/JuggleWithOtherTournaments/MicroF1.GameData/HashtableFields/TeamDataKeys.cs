/*
 * Twenty byte keys for team data, numbered 0 to 19 in declared order; adding a member anywhere but
 * the end renumbers every member after it.
 */
namespace MicroF1.GameData.HashtableFields
{
    public enum TeamDataKeys : byte
    {
        TeamID,
        TeamName,
        TeamGold,
        TeamPoints,
        TeamColours,
        TeamEmblems,
        TeamColourSwatch,
        DriverName,
        DriverNationality,
        DriverIsMale,
        RendalinPoints,
        TeamLevel,
        TPToNextLevel,
        TPForCurrentLevel,
        DevelopmentPoints,
        IsTeamValid,
        TeamClass,
        TeamBonusStaff,
        LicensedCarCycleGroup,
        FirstChallengeComplete,
    }
}
