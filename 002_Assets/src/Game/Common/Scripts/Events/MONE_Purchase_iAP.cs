using Lordatec.Serialization;

[JsonSerializable]
public class MONE_Purchase_iAP : BaseEvent
{
    public string PackageID;
    public string GlobalStarsEarned;
    public string RelativeTeamStarsEarned;
    public string PaymentWasSuccessful;
    public string RealCurrencyUsed;
    public string RealMoneyPaid;
    public string SubID;
}
