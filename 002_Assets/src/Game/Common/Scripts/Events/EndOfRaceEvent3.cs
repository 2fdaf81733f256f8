using Lordatec.Serialization;

[JsonSerializable]
public class EndOfRaceEvent3 : BaseEvent
{
    public string TeamStarsEarned;
    public string TeamStarsRemaining;
    public string TotalStarsEarned;
    public string TotalStarsRemaining;
    public string StarsEarnedPreviously;
    public string StarsEarnedThisRun;
    public string ChallengeID;
    public string RaceStartTimestamp;
    public string SubID;
}
