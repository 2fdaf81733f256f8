// IStoreAnalyticsDataContext - a store screen that logs its analytics events when its inner states ask (see LogStoreAnalyticsEvent)
public interface IStoreAnalyticsDataContext : IHSMStateDataContext
{
    string PurchaseID { get; set; }

    void LogStoreScreenClosed();

    void LogIAPPurchased();
}
