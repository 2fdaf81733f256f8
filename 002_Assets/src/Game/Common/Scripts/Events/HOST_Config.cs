using Lordatec.Serialization;

[JsonSerializable]
public class HOST_Config : BaseEvent
{
    public string Device;
    public string AudioOff;
    public string AudioRouting;
    public string UserMusic;
    public string FreeRAM;
    public string MbFree;
    public string MbTotal;
    public string SubID;
}
