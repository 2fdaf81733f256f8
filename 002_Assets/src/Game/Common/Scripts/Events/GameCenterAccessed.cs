using Lordatec.Serialization;

[JsonSerializable]
public class GameCenterAccessed : BaseEvent
{
    public string TotalStarsEarned;
}
