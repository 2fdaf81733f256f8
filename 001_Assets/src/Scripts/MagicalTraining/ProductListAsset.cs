using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Used as the asset for the product list used throughout the system
/// </summary>
public class ProductListAsset : ScriptableObject
{
	/// <summary>
	/// A complete list of F1 products sorted by their purchase product list ID
	/// </summary>
	public List<F1ChallengeProduct> m_f1Products;
}
