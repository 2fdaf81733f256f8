using Lordatec.Serialization;

[JsonSerializable]
public class AppStartEvent : BaseEvent
{
    public string OS;
    public string IsHospitable;
    public string SupportsCharity;
    public string UnityUser;
    public string SubID;
    public string Locale;
    public string TimeZone;
    public string EnterSH;
}
