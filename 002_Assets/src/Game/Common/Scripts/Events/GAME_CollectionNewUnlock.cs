using Lordatec.Serialization;

[JsonSerializable]
public class GAME_CollectionNewUnlock : BaseEvent
{
    public string TotalStarsEarned;
    public string UnlockCategory;
    public string UnlockID;
    public string SubID;
}
