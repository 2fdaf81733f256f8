using Lordatec.Serialization;

[JsonSerializable]
public class AppQuitEvent : BaseEvent
{
    public string CurrentApplicationState;
    public string TimeSinceSessionStart;
    public string SubID;
}
