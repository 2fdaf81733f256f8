/*
 * Builds the store's product panel grid. PopulateProducts removes the old panels and, when the
 * store is ready, creates one panel per product, names them so the sorted grid orders them, lays
 * out the grid and scroll area, then parks the spring off-screen and hides it. The progress hook
 * fires whether or not products were built. ForceRepopulate refreshes existing panels in place,
 * LateUpdate keeps the hide position tracking the grid width and scroll offset, and purchase
 * presses go to the enclosing StoreScreen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Elvevik.iAP;

public class StoreProductListPopulator : MonoBehaviour 
{
    [SerializeField]
    private PrefabResource m_productPanelPrefab;
    [SerializeField]
    private UIGrid m_panelGrid;
    [SerializeField]
    private UIDraggablePanel m_dragPanel;
    [SerializeField]
    private SpringUIShowHide m_spring;
    [SerializeField]
    private ProductListAsset m_productsAsset;
    [SerializeField]
    private HSMProgressEventHook m_populateFinishedProgressor;

    private UIPanel m_dragUIPanel;

    void Start()
    {
        m_dragUIPanel = m_dragPanel.GetComponent<UIPanel>();
    }

    public void PopulateProducts()
    {
        List<F1ChallengeProduct> products = null;
        // The total star count and a fresh team-star map are passed to every panel, and the map is
        // shared by ref across all panels in one pass.
        int stars = ChallengeContext.CurrentListOfChallenges.QuerryAllStars();
        Dictionary<LicensedTeamAsset, int> teamStars = new Dictionary<LicensedTeamAsset, int>();
        // Products stay null when the store is not ready, so only the old panels are removed and
        // the progress hook still fires.
        if (Store.Instance.Ready)
        {
            products = Store.Instance.ConvertToDerivedProducts<F1ChallengeProduct>(Store.Instance.Products);
        }
        

        foreach (Transform t in m_panelGrid.transform)
        {
            Destroy(t.gameObject);
        }

        // Destroy takes effect at the end of the frame, so the children are detached now to keep
        // them out of childCount and the grid layout.
        m_panelGrid.transform.DetachChildren();

        if (products != null)
        {
            int counter = 0;

            foreach (F1ChallengeProduct product in products)
            {
                GameObject panelObj = m_productPanelPrefab.Instantiate();
                F1ProductPanel panel = panelObj.GetComponent<F1ProductPanel>();
                
                // Names set the sort order: unlock-all is "000", collections is "001", and two
                // team products become "002" and "003". Other product types keep the prefab's
                // name.
                if (product.Type == F1ChallengeProduct.ProductType.UnlockAllChallenges)
                {
                    panel.name = "000";
                }
                else if (product.Type == F1ChallengeProduct.ProductType.UnlockCollections)
                {
                    panel.name = "001";
                }
                else if (product.Type == F1ChallengeProduct.ProductType.UnlockTeamChallenges)
                {
                    panel.name = (2 + counter).ToString("000");
                    counter++;
                }

                panel.transform.parent = m_panelGrid.transform;
                panel.transform.localPosition = Vector3.zero;
                panel.transform.localScale = Vector3.one;
                panel.Populate(product, ref teamStars, stars);
                // Points the panel's purchase message at this object, where
                // OnPurchaseButtonPressed handles it.
                panel.PurchaseMessage.target = this.gameObject;
            }

            m_productPanelPrefab.ClearReference();
            m_panelGrid.sorted = true;
            m_panelGrid.Reposition();
            m_dragUIPanel.clipRange = new Vector4(0f, 0f, Utilities.NGUIWidth, 768f);
            m_dragPanel.transform.localPosition = Vector3.zero;
            m_dragPanel.ResetPosition();

            // Example: 4 panels with 200-unit cells gives a hide x of -1000, one cell beyond the
            // grid's width to the left.
            m_spring.HidePosition.x = (m_panelGrid.transform.childCount + 1) * -m_panelGrid.cellWidth;
            m_spring.transform.localPosition = m_spring.HidePosition;
            m_spring.Hide();
        }

        m_populateFinishedProgressor.Progress(m_populateFinishedProgressor.gameObject);
    }

    void ForceRepopulate()
    {
        int stars = ChallengeContext.CurrentListOfChallenges.QuerryAllStars();
        Dictionary<LicensedTeamAsset, int> teamStars = new Dictionary<LicensedTeamAsset, int>();
        foreach (Transform t in m_panelGrid.transform)
        {
            F1ProductPanel panel = t.GetComponent<F1ProductPanel>();

            if (panel != null)
            {
                panel.Populate(panel.Product, ref teamStars, stars);
            }
        }
    }

    void LateUpdate()
    {
        // Recomputed every frame, so scrolling the drag panel moves the hide position by the
        // scroll offset.
        m_spring.HidePosition.x = (m_panelGrid.transform.childCount + 1) * -m_panelGrid.cellWidth - m_dragPanel.transform.localPosition.x;
    }

    void OnPurchaseButtonPressed(GameObject btn)
    {
        // Walks up from the pressed button to its panel, then from this object up to the
        // StoreScreen, which records the product ID and advances the purchase.
        F1ProductPanel panel = Utilities.FindAncestor(btn.transform, typeof(F1ProductPanel)) as F1ProductPanel;
        if (panel != null)
        {
            StoreScreen screen = Utilities.FindAncestor(transform, typeof(StoreScreen)) as StoreScreen;

            screen.Purchase(panel.Product.ProductIdentifier);
        }
    }
}
