using Lordatec.Serialization;

[JsonSerializable]
public class GAME_Options : BaseEvent
{
    public string Hand;
    public string Tilt;
    public string Sound;
    public string SteeringMethod;
    public string SubID;
}
