using Lordatec.Serialization;

[JsonSerializable]
public class SocialShareEvent : BaseEvent
{
    public string SubID;
    public string ShareID;
    public string Method;
    public string Result;
    public string CurrentApplicationState;
    public string TimeSinceSessionStart;
    public string Source;
    public string BonusStarsAwarded;
    public string TotalBonusStars;

    public ShareDialogDissmissed GetShareDialogDissmissedEvent()
    {
        return new ShareDialogDissmissed { SubID = SubID, ShareID = ShareID, Result = Result, CurrentApplicationState = CurrentApplicationState,
            TimeSinceSessionStart = TimeSinceSessionStart, Source = Source, TotalBonusStars = TotalBonusStars };
    }
}
