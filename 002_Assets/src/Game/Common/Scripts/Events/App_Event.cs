using Lordatec.Serialization;

[JsonSerializable]
public class App_Event : BaseEvent
{
    public string EntersSH;
    public string Paused;
    public string IsHospitable;
    public string SubID;
    public string Threshold;
    public string Duration;
    public string IsCustomizable;
}
