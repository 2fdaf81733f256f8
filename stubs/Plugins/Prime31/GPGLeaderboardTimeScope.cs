// Stand-in for Prime31's GPGLeaderboardTimeScope: the period a leaderboard shows.
public enum GPGLeaderboardTimeScope
{
    Today,
    AllTime
}
