/*
 * Runs a two-slot purchase popup as a state in a hierarchical state machine. On entry it
 * subscribes to store transaction results and hides the products spring. PopulateProducts then
 * fills the first slot with the product whose Team equals the static Team, and the second with the
 * unlock-all product. A panel's purchase button calls back into OnPurchasePressed, which records
 * ProductIdentifier and advances the purchase progressor. OnTransactionFinished records the
 * outcome flags that LogIAPPurchased and LogStoreScreenClosed later report. StateExit unsubscribes
 * from the store and removes the panels it created.
 */
using UnityEngine;
using System.Collections.Generic;

using Elvevik.iAP;

/// <summary>
/// Controller for shop popup that can be reused.  It populates itself with the team pack for the current team and the unlock-all pack from the store products.
/// </summary>
public class MiniShopPopup : HSMUIStateBehaviour, IHSMStateDataContext, IStoreAnalyticsDataContext, IPurchaseDataContext{

  /// <summary>
  /// Shared by every instance and read by PopulateProducts to choose the first slot's product, so
  /// it has to be assigned before population; if no product's Team equals it, the first panel is
  /// left unpopulated.
  /// </summary>
  public static LicensedTeamAsset Team;

  // ---------------------------------
  // Editor values
  [SerializeField] private GameObject m_spinnerRoot;
  [SerializeField] private PrefabResource m_productPanelPrefab;
  [SerializeField] private GameObject m_Product1Root;
  [SerializeField] private GameObject m_Product2Root;

  
  [SerializeField] private UISprite m_backgroundSprite;
  /// <summary>
  /// Used as a cap rather than a floor: StateUpdate sets alpha to the smaller of this and the
  /// spring's LerpT.
  /// </summary>
  [SerializeField] private float m_minimumBackgroundAlpha = 0.75f;


  [SerializeField] private SpringUIShowHide m_productBarSpring;
  [SerializeField] private SpringUIShowHide m_productsSpring;

  [SerializeField] private HSMProgressEventHook m_exitProgressor;
  [SerializeField] private HSMProgressEventHook m_purchaseProgressor;

  // Member variables
  private FxController m_fx;

  /// <summary>
  /// Latches to true on the first successful transaction and is never reset in this class, so it
  /// covers every purchase made while the component exists.
  /// </summary>
  bool m_hasMadeSuccessfulPurchase;
  /// <summary>
  /// Overwritten by each finished transaction, so it reflects only the most recent result.
  /// </summary>
  bool m_lastPurchaseWasSuccessful;
/// <summary>
/// Set by OnPurchasePressed from the pressed panel's product and read back by LogIAPPurchased.
/// </summary>
public string ProductIdentifier { get; private set; }

  public void LogStoreScreenClosed()
  {
    AnalyticsManager.LogEvent(new StoreScreenClosed()
      {
        MadeAPurchase = m_hasMadeSuccessfulPurchase.ToString(),
        ShopType = "Popup"
      });
  }

  /// <summary>
  /// Assigned from outside this class; LogIAPPurchased reports "NULL" when it has not been set.
  /// </summary>
  public string PurchaseID {get; set;}

  /// <summary>
  /// Logs nothing when no product was chosen or the chosen product is not an F1ChallengeProduct.
  /// Team stars are counted only for UnlockTeamChallenges products and stay 0 for every other type.
  /// </summary>
  public void LogIAPPurchased()
  {
    if(!string.IsNullOrEmpty(ProductIdentifier))
    {
      Elvevik.iAP.Store.Product product = Elvevik.iAP.Store.Instance.Products.Find( p => p.ProductIdentifier == ProductIdentifier );
      F1ChallengeProduct purchaseableProduct = product as F1ChallengeProduct;
      if(purchaseableProduct != null)
      {
        int globalStars = ChallengeContext.CurrentListOfChallenges.QuerryAllStars();
        int teamStars = 0;
        if( purchaseableProduct.Type == F1ChallengeProduct.ProductType.UnlockTeamChallenges )
        {
          teamStars = ChallengeContext.CurrentListOfChallenges.QuerryTeamStars( purchaseableProduct.Team );
        }

        AnalyticsManager.LogEvent(new MONE_Purchase_iAP()
          {
            SubID = PurchaseID ?? "NULL",
            RealMoneyPaid = purchaseableProduct.Price.ToString(),
            RealCurrencyUsed = purchaseableProduct.CurrencyCode.ToString(),
            PackageID = ProductIdentifier.ToString(),
            PaymentWasSuccessful = m_lastPurchaseWasSuccessful.ToString(),
            GlobalStarsEarned = globalStars.ToString(),
            RelativeTeamStarsEarned = teamStars.ToString()
          });
      }
    }
  }

  /// <summary>
  /// Both panels are instantiated and parented even when no matching product exists, so a slot can
  /// hold an empty panel. The stars cache is passed by reference to both Populate calls, so team
  /// star counts can be shared between the two panels within this call.
  /// </summary>
  public void PopulateProducts()
  {
    GameObject itemPanelGO = m_productPanelPrefab.Instantiate();
    itemPanelGO.transform.parent = m_Product1Root.transform;
    itemPanelGO.transform.localPosition = Vector3.zero;
    itemPanelGO.transform.localScale = Vector3.one;

    GameObject itemPanelGO2 = m_productPanelPrefab.Instantiate();
    itemPanelGO2.transform.parent = m_Product2Root.transform;
    itemPanelGO2.transform.localPosition = Vector3.zero;
    itemPanelGO2.transform.localScale = Vector3.one;

    F1ProductPanel productPanel = itemPanelGO.GetComponent<F1ProductPanel>();
    F1ProductPanel productPanel2 = itemPanelGO2.GetComponent<F1ProductPanel>();

    // Retrieve all the challenge products
    List<F1ChallengeProduct> allProducts = Elvevik.iAP.Store.Instance.ConvertToDerivedProducts<F1ChallengeProduct>( Elvevik.iAP.Store.Instance.Products );
    
    
    // Find the team pack we want to display first.
    F1ChallengeProduct p1 = allProducts.Find( p => p.Team == Team );
    int globalStars = ChallengeContext.CurrentListOfChallenges.QuerryAllStars();

    Dictionary<LicensedTeamAsset, int> teamStarsCache = new Dictionary<LicensedTeamAsset, int>();

    m_productPanelPrefab.ClearReference ();
    if( p1 != null )
    {
      productPanel.Populate( p1, ref teamStarsCache, globalStars );
      productPanel.PurchaseMessage.target = gameObject;
      productPanel.PurchaseMessage.functionName = "OnPurchasePressed";
    }

    // The second slot is chosen by this fixed identifier rather than by team.
    F1ChallengeProduct p2 = allProducts.Find( p => p.ProductIdentifier == "unlock_ALL_Series1_Challenges" );
    if(p2 != null)
    {
      productPanel2.Populate( p2, ref teamStarsCache, globalStars );
      productPanel2.PurchaseMessage.target = gameObject;
      productPanel2.PurchaseMessage.functionName = "OnPurchasePressed";
    }

  }

  /// <summary>
  /// Refreshes the panels already under each root with their own current product, using a fresh
  /// stars cache; a root without a panel is skipped.
  /// </summary>
  private void ForceRepopulate()
  {
    int globalStars = ChallengeContext.CurrentListOfChallenges.QuerryAllStars();
    Dictionary<LicensedTeamAsset, int> teamStarsCache = new Dictionary<LicensedTeamAsset, int>();

    F1ProductPanel productPanel = m_Product1Root.transform.GetComponentInChildren<F1ProductPanel>();
    if( productPanel != null )
    {
      productPanel.Populate( productPanel.Product as F1ChallengeProduct, ref teamStarsCache, globalStars );
    }

    productPanel = m_Product2Root.transform.GetComponentInChildren<F1ProductPanel>();
    if( productPanel != null )
    {
      productPanel.Populate( productPanel.Product as F1ChallengeProduct, ref teamStarsCache, globalStars );
    }
  }

  private void ShowStoreSpinner()
  {
    m_spinnerRoot.SetActive( true );
  }

  private void HideStoreSpinner()
  {
    m_spinnerRoot.SetActive( false );
  }

  public void OnExitPressed()
  {
    BackKeyEnums.m_menuState = menuState.CHALLENGELIST;
    m_exitProgressor.Progress( m_exitProgressor.gameObject );
  }

  /// <summary>
  /// Reached via the PurchaseMessage wiring set in PopulateProducts. It walks up from the button to
  /// its owning panel, and it sets ProductIdentifier before progressing so the identifier is
  /// already in place once the purchase flow starts.
  /// </summary>
  public void OnPurchasePressed( GameObject btn )
  {
    F1ProductPanel product = Utilities.FindAncestor( btn.transform, typeof( F1ProductPanel ) ) as F1ProductPanel;
    ProductIdentifier = product.Product.ProductIdentifier;
    m_purchaseProgressor.Progress( m_purchaseProgressor.gameObject );
  }
  
  // overloaded state methods
  private void StateEnter()
  {
    // Find the FX controller
    m_fx = FindObjectOfType( typeof( FxController ) ) as FxController;

    // Paired with the removal in StateExit; without that removal, transaction results would keep
    // reaching this object after the state ends.
    Store.Instance.TransactionFinished += OnTransactionFinished;
    m_productsSpring.Hide();
  }

  private void StateUpdate()
  {
    if(m_fx != null)
    {
      // Blur follows the product bar's spring position.
      m_fx.m_blurAmount = m_productBarSpring.LerpT;
    }

    // Make sure the background is not too dark.
    Color c = m_backgroundSprite.color;
    // Example: LerpT 1 with a cap of 0.75 gives alpha 0.75, while LerpT 0.4 gives 0.4.
    c.a = Mathf.Min( m_productBarSpring.LerpT, m_minimumBackgroundAlpha );
    m_backgroundSprite.color = c;
    
    // The back key is acted on only while the store is the active menu, and it is cleared before
    // exiting so that one press triggers one exit.
    if (BackKeyEnums.m_menuState == menuState.CHALLENGE_STORE )
    {
      if (BackKeyEnums.m_activeBackKey)
      {
        BackKeyEnums.m_activeBackKey = false;
        OnExitPressed();
      }
    }
  }
  
  private bool StateExit()
  {

    BackKeyEnums.m_menuState = menuState.CHALLENGELIST;
    Store.Instance.TransactionFinished -= OnTransactionFinished;

    // Destroy only takes effect at the end of the frame, so DetachChildren below is what empties
    // both roots immediately for any code that looks at them this frame.
    foreach (Transform t in m_Product1Root.transform)
    {
      Destroy(t.gameObject);
    }
  
    foreach (Transform t in m_Product2Root.transform)
    {
      Destroy(t.gameObject);
    }
  
    m_Product1Root.transform.DetachChildren();
    m_Product2Root.transform.DetachChildren();

    return (true);
  }

  #region Initiation Callback Handlers 

  //when a transaction has finished, the transaction variable will list the results.
  void OnTransactionFinished(Store.Transaction trans)
  {
    // Any result other than Succeeded counts as a failed purchase.
    if(trans.Result == Store.TransactionResult.Succeeded)
    {

      // If the player has made a successful purchase we do not 
      // want to show the reward screen upon exiting the store.
      m_hasMadeSuccessfulPurchase = true;
      m_lastPurchaseWasSuccessful = true;
      
    }
    else
    {
      m_lastPurchaseWasSuccessful = false;
    }
  }
  
  #endregion  
}
