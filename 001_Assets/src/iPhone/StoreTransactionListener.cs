using UnityEngine;
using Elvevik.iAP;

/// <summary>
/// The attribute guarantees a Store component, so GetComponent in Awake finds one.
/// </summary>
[RequireComponent(typeof(Store))]
/// <summary>
/// Used to handle grating F1 specific items on completion of an in app purchase on Store
/// </summary>
public class StoreTransactionListener : MonoBehaviour
{
	/// <summary>
	/// Listens to transactions and grants items accordingly
	/// </summary>
	void Awake()
	{
		Store store = this.GetComponent<Store>();
		// The handler is added in Awake and never removed in this class.
		store.TransactionFinished += this.OnTransactionFinished;
	}
	
	/// <summary>
	/// Handles a transaction callback from the iAP system and grants the quantity of an item we purchased
	/// </summary>
	/// <param name='transaction'>
	/// Transaction.
	/// </param>
	private void OnTransactionFinished(Store.Transaction transaction)
	{
		// Only succeeded transactions grant an item, and the product identifier is used directly
		// as the item ID.
		if(transaction.Result == Store.TransactionResult.Succeeded)
		{
			UserProfile.GrantItem(transaction.PurchasedProduct.ProductIdentifier);
		}
	}	
}
