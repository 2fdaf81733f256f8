/// <summary>
/// The player's first-run journey through the front end, in its order; Over once the tutorial is done or skipped.
/// </summary>
public static class UserJourneyContext
{
    public enum UserJourneyStage
    {
        BoardIntro,
        SelectTeam,
        TeamCarousel,
        SwipeChallengeList,
        GoToTutorial,
        Over
    }

    public static UserJourneyStage CurrentStage { get; set; }
}
