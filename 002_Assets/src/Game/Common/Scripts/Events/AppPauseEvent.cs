using Lordatec.Serialization;

[JsonSerializable]
public class AppPauseEvent : BaseEvent
{
    public string Paused;
    public string CurrentApplicationState;
    public string TimeSinceSessionStart;
    public string TimeSinceLastPauseEvent;
    public string SubID;
}
