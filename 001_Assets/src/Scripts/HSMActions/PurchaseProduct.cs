/*
 * Buys one unit of the product named by the state's data provider and turns the store's
 * transaction result into an exit: 0 for success, 1 for cancellation, and 2 for failure. Exit 2 is
 * also taken for missing purchase data, a null or unknown product ID, or a purchase request that
 * returns no ID. The transaction handler is attached in Purchase and detached in StateExit.
 */
using UnityEngine;
using Elvevik.iAP;

public class PurchaseProduct : HSMStateBehaviour
{
    private void StateEnter()
    {
        IPurchaseDataContext purchaseData = GetDataProvider() as IPurchaseDataContext;
        if (purchaseData != null)
        {
            Purchase(purchaseData.ProductIdentifier);
        }
        else
        {
            StateRequestExit(2);
        }
    }

    void Purchase(string productID)
    {
        // Subscribed before the checks so that StateExit, which always unsubscribes, undoes it
        // even after an early exit.
        Store.Instance.TransactionFinished += OnTransactionCompleted;

        if (productID == null)
        {
            DebugUtils.FatalAssert("No product ID provided for purchase! Purchase will not be attempted!");
            StateRequestExit(2);
            return;
        }

        Store.Product product = Store.Instance.Products.Find((prod)=>
            {
                return prod.ProductIdentifier == productID;
            });
        
        if (product == null)
        {
            DebugUtils.FatalAssert("Product requested ({0}) is not valid! Purchase will not be attempted!", productID);
            StateRequestExit(2);
            return;
        }

        IStoreAnalyticsDataContext analyticsData = GetDataProvider() as IStoreAnalyticsDataContext;
        // A null ID means the store did not start the purchase; the analytics context receives the
        // value either way.
        string purchaseID = Store.Instance.PurchaseProduct(product, 1);

        if (analyticsData != null)
        {
            analyticsData.PurchaseID = purchaseID;
        }

        if (purchaseID == null)
            StateRequestExit(2);
    }

    private bool StateExit()
    {
        Store.Instance.TransactionFinished -= OnTransactionCompleted;
        return true;
    }

    void OnTransactionCompleted(Store.Transaction transaction)
    {
        switch (transaction.Result)
        {
            case Store.TransactionResult.Succeeded: StateRequestExit(0); break;
            case Store.TransactionResult.Failed: StateRequestExit(2); break;
            case Store.TransactionResult.Cancelled: StateRequestExit(1); break;
        }
    }
}
