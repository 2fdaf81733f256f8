using Lordatec.Serialization;

[JsonSerializable]
public class EndOfRaceEvent4 : BaseEvent
{
    public string ChallengeID;
    public string RaceStartTimestamp;
    public string QuitPressed;
    public string RetryCount;
    public string SubID;
}
