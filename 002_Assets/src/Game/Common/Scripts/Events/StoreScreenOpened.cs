using Lordatec.Serialization;

[JsonSerializable]
public class StoreScreenOpened : BaseEvent
{
    public string ShopType;
    public string EnteredFrom;
}
