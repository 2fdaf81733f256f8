// Stand-in for Prime31's GPGAchievementMetadata: an achievement's id, progress (percent) and state.
public class GPGAchievementMetadata
{
    public const int Unlocked = 0;
    public const int Revealed = 1;

    public string achievementId;
    public double progress;
    public int state;
}
