using Lordatec.Serialization;

[JsonSerializable]
public class ShareDialogDissmissed : BaseEvent
{
    public string SubID;
    public string ShareID;
    public string Result;
    public string CurrentApplicationState;
    public string TimeSinceSessionStart;
    public string Source;
    public string Team;
    public string TotalStarsEarned;
    public string TotalBonusStars;
}
