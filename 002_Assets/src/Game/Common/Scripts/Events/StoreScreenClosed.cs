using Lordatec.Serialization;

[JsonSerializable]
public class StoreScreenClosed : BaseEvent
{
    public string ShopType;
    public string MadeAPurchase;
}
