using Lordatec.Serialization;

[JsonSerializable]
public class EndOfRaceEvent2 : BaseEvent
{
    public string TimeSinceSessionStart;
    public string LocalTimestamp;
    public string TimeInRace;
    public string TrackID;
    public string RaceStartTimestamp;
    public string ChallengeID;
    public string TeamName;
    public string SubID;
}
