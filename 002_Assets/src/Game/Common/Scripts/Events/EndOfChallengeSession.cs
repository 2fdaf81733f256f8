using Lordatec.Serialization;

[JsonSerializable]
public class EndOfChallengeSession : BaseEvent
{
    public string QuitPressed;
    public string RetryCount;
    public string LocalTimestamp;
    public string ChallengeSessionStartTimestamp;
    public string TimeInChallengeSession;
    public string TimeSinceSessionStart;
    public string ChallengeID;
}
