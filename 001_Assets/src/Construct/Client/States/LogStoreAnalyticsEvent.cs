/// <summary>
/// Logs the store analytics event named by the Event static value through the bound data provider,
/// then exits through exit 0. Nothing is logged when the provider lacks the store analytics context
/// or the value is not one of the two handled names.
/// </summary>
public class LogStoreAnalyticsEvent : HSMStateBehaviour
{
    private const string c_eventKey = "Event";

    private void StateEnter()
    {
        IStoreAnalyticsDataContext dataContext = GetDataProvider() as IStoreAnalyticsDataContext;
        if (dataContext != null)
        {
            string stateValue = GetStaticState(c_eventKey);
            switch(stateValue)
            {
                case "StoreScreenClosed":
                    dataContext.LogStoreScreenClosed();
                    break;
                case "IAPPurchased":
                    dataContext.LogIAPPurchased();
                    break;
            }
        }

        StateRequestExit(0);
    }
}
