using Lordatec.Serialization;

[JsonSerializable]
public class AppStartEvent2 : BaseEvent
{
    public string SinceFirstSession;
    public string SubID;
}
