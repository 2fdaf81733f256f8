/*
 * Controls the store screen state. On entry it finds the blur controller, listens for store
 * transactions and hides the products spring from its hide position. Each update ties the blur to
 * the product bar's slide progress and turns a store back-key press into an exit. Purchase records
 * the product ID before advancing the purchase progress hook, and transaction results set the
 * success flags that the analytics logging methods read. Exit clears the back-key flag and stops
 * listening for transactions.
 */
using UnityEngine;
using System;
using Elvevik.iAP;

public class StoreScreen : HSMUIStateBehaviour, IHSMStateDataContext, IStoreAnalyticsDataContext, IPurchaseDataContext
{
    [SerializeField]
    private GameObject m_spinnerRoot;

    [SerializeField]
    private HSMProgressEventHook m_exitProgressor;
    [SerializeField]
    private HSMProgressEventHook m_purchaseProgressor;
    [SerializeField]
    private HSMProgressEventHook m_restoreProgressor;

    [SerializeField]
    private SpringUIShowHide m_productBarSpring;
    [SerializeField]
    private SpringUIShowHide m_productsSpring;

    private FxController m_fx;

    /// <summary>
    /// Set once any transaction succeeds and not reset on state entry. LogStoreScreenClosed reports
    /// it.
    /// </summary>
    private bool m_hasMadeSuccessfulPurchase = false;
    /// <summary>
    /// Result of the most recent transaction, reported with the purchase event.
    /// </summary>
    private bool m_lastPurchaseWasSuccessful;

    /// <summary>
    /// Set by Purchase. LogIAPPurchased uses it to look up the product.
    /// </summary>
    public string ProductIdentifier
    {
        get; private set;
    }

    public void LogStoreScreenClosed()
    {
        AnalyticsManager.LogEvent<StoreScreenClosed>(new StoreScreenClosed
        {
            MadeAPurchase = m_hasMadeSuccessfulPurchase.ToString(),
            ShopType = "Main"
        });
    }

    public string PurchaseID { get; set; }

    public void LogIAPPurchased()
    {
        // Nothing is logged without a product ID, or when the matching product is not an
        // F1ChallengeProduct.
        if (!string.IsNullOrEmpty(ProductIdentifier))
        {
            Store.Product product = Store.Instance.Products.Find(p => p.ProductIdentifier == this.ProductIdentifier);
            F1ChallengeProduct f1Product = product as F1ChallengeProduct;
            if (f1Product != null)
            {
                int global = ChallengeContext.CurrentListOfChallenges.QuerryAllStars();
                // Team stars are counted only for team unlock products; other product types log 0.
                int relTeam = 0;
                if (f1Product.Type == F1ChallengeProduct.ProductType.UnlockTeamChallenges)
                {
                    relTeam = ChallengeContext.CurrentListOfChallenges.QuerryTeamStars(f1Product.Team);
                }

                AnalyticsManager.LogEvent<MONE_Purchase_iAP>(new MONE_Purchase_iAP
                {
                    SubID = this.PurchaseID ?? "NULL",
                    RealMoneyPaid = f1Product.Price.ToString(),
                    RealCurrencyUsed = f1Product.CurrencyCode.ToString(),
                    PackageID = this.ProductIdentifier.ToString(),
                    PaymentWasSuccessful = m_lastPurchaseWasSuccessful.ToString(),
                    GlobalStarsEarned = global.ToString(),
                    RelativeTeamStarsEarned = relTeam.ToString()
                });
            }
        }
    }

    public void OnExitPressed()
    {
        BackKeyEnums.m_activeBackKey = false;
        m_exitProgressor.Progress(m_exitProgressor.gameObject);
    }

    void StartStoreSpinner()
    {
        m_spinnerRoot.SetActive(true);
    }

    void StopStoreSpinner()
    {
        m_spinnerRoot.SetActive(false);
    }

    public void Purchase(string productID)
    {
        this.ProductIdentifier = productID;
        m_purchaseProgressor.Progress(m_purchaseProgressor.gameObject);
    }

    public void OnRestoreButtonPressed()
    {
        m_restoreProgressor.Progress(m_restoreProgressor.gameObject);
    }


    void StateEnter()
    {
        m_fx = FindObjectOfType(typeof(FxController)) as FxController;

        Store.Instance.TransactionFinished += OnTransactionFinished;

        m_productsSpring.transform.localPosition = m_productsSpring.HidePosition;
        m_productsSpring.Hide();
    }

    void StateUpdate()
    {
        if (m_fx != null)
        {
            // The blur amount follows LerpT, running from 0 with the product bar hidden to 1 with
            // it shown.
            m_fx.m_blurAmount = m_productBarSpring.LerpT;
        }

        if (BackKeyEnums.m_menuState == menuState.STORE)
        {
            if (BackKeyEnums.m_activeBackKey)
            {
                // The flag is cleared before exiting, so one back press causes one exit.
                BackKeyEnums.m_activeBackKey = false;
                OnExitPressed();
            }
        }
    }

    bool StateExit()
    {
        BackKeyEnums.m_activeBackKey = false;
        // Matches the subscription in StateEnter, so repeated visits do not stack handlers.
        Store.Instance.TransactionFinished -= OnTransactionFinished;

        return true;
    }

    void OnTransactionFinished(Store.Transaction trans)
    {
        if (trans.Result == Store.TransactionResult.Succeeded)
        {
            m_hasMadeSuccessfulPurchase = true;
            m_lastPurchaseWasSuccessful = true;
        }
        else
        {
            m_lastPurchaseWasSuccessful = false;
        }
    }
}
