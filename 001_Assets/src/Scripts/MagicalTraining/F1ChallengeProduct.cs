using System;
using Elvevik.iAP;

/// <summary>
/// Class which encapsulates the meta-data for a particular IAP product we purchase for the game
/// </summary>
[Serializable]
public class F1ChallengeProduct : Store.Product
{
	/// <summary>
	/// The types of products which f1 challenge sells.
	/// </summary>
	public ProductType Type;
	
	/// <summary>
	/// Used by collections and teams as just a reference as to what's bought
	/// A stopgap until we come up with something more solid.
	/// </summary>
	public LicensedTeamAsset Team;

	/// <summary>
	/// The types of products we can buy within the game
	/// </summary>
	public enum ProductType
	{
		/// <summary>
		/// A product which will unlock all the team challenges, unlimited track specific challenges
		/// </summary>
		UnlockTeamChallenges,
		
		/// <summary>
		/// Unlock all 'track' type chalenges, team based and the regular version of the track based challenges
		/// </summary>
		UnlockAllChallenges,

		/// <summary>
		/// Unlock a team (a cars overlay, set of team challenges etc) - 'collection' unlock type still supported but not used right
		/// now - this links to the team homeland/collections prefab page.
		/// </summary>
		UnlockCollections
	};
}
