using Lordatec.Serialization;

[JsonSerializable]
public class HOST_GameCenterConnection : BaseEvent
{
    public string SubID;
    public string Authenticated;
    public string Model;
}
