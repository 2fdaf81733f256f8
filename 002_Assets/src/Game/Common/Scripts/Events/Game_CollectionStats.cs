using Lordatec.Serialization;

[JsonSerializable]
public class Game_CollectionStats : BaseEvent
{
    public string TotalUnlocks;
    public string TotalNew;
    public string CarUnlocks;
    public string TeamUnlocks;
    public string TrackUnlocks;
    public string CarNew;
    public string TeamNew;
    public string TrackNew;
    public string SubID;
}
