using Lordatec.Serialization;

[JsonSerializable]
public class EndOfRaceEvent1 : BaseEvent
{
    public string IsLefthanded;
    public string VolumeLevel;
    public string SoundMute;
    public string MusicMute;
    public string RaceStartTimestamp;
    public string ChallengeID;
    public string SubID;
}
