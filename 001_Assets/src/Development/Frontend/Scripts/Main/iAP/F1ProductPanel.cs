using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One product on a store page: its name, its price and the stars the player has towards what it unlocks.
/// Its purchase button's message is pointed at the page by the page's populator.
/// </summary>
public class F1ProductPanel : MonoBehaviour
{
    [SerializeField]
    private UILabelLocalised m_nameLabel;
    [SerializeField]
    private UILabel m_priceLabel;
    [SerializeField]
    private UILabel m_starsLabel;
    [SerializeField]
    private UIButtonMessage m_purchaseMessage;

    public F1ChallengeProduct Product { get; private set; }

    public UIButtonMessage PurchaseMessage
    {
        get { return m_purchaseMessage; }
    }

    // teamStars caches each team's stars for the panels of one page
    public void Populate(F1ChallengeProduct product, ref Dictionary<LicensedTeamAsset, int> teamStars, int stars)
    {
        Product = product;
        if (product.Team != null && !teamStars.ContainsKey(product.Team))
        {
            teamStars[product.Team] = ChallengeContext.CurrentListOfChallenges.QuerryTeamStars(product.Team);
        }

        m_nameLabel.TextID = product.ProductIdentifier;
        m_priceLabel.text = product.Price + " " + product.CurrencyCode;
        m_starsLabel.text = (product.Team != null ? teamStars[product.Team] : stars).ToString();
    }
}
