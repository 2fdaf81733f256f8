/*
 * Singleton asset holding the current collection list and the per-category lists. It is loaded
 * from Resources on first access, and each category is looked up by name.
 */
using UnityEngine;

public class CollectionContext : ScriptableObject
{
	const string c_resourcePath = "Collections/CollectionContext";
	const string c_tracksID = "tracks";
	const string c_componentID = "components"; 
	const string c_teamID = "teams";

	[SerializeField]
	CollectionList m_context;

	[SerializeField]
	CollectionList[] m_categoryContexts;

	static CollectionContext sm_instance;
	
	/// <summary>
	/// Loads the asset once and caches it; a missing asset trips a fatal assert.
	/// </summary>
	public static CollectionContext Instance
	{
		get
		{
			if(sm_instance == null)
				sm_instance = Resources.Load(c_resourcePath, typeof(CollectionContext)) as CollectionContext;
			DebugUtils.FatalAssert(sm_instance != null, "Can't get ChallengeContext instance!");
			return sm_instance;
		}
	}
	
	public static CollectionList CurrentCollectionList
	{
		get
		{
			return Instance.m_context;
		}
	}

	/// <summary>
	/// Each category getter scans m_categoryContexts on every call for the first list whose NameID
	/// matches exactly (case-sensitive). It returns null when none does.
	/// </summary>
	public static CollectionList TrackCollections
	{
		get
		{
			return System.Array.Find<CollectionList>(Instance.m_categoryContexts, item => string.Compare(c_tracksID, item.NameID) == 0);
		}
	}

	public static CollectionList ComponentCollections
	{
		get
		{
			return System.Array.Find<CollectionList>(Instance.m_categoryContexts, item => string.Compare(c_componentID, item.NameID) == 0);
		}
	}

	public static CollectionList TeamCollections
	{
		get
		{
			return System.Array.Find<CollectionList>(Instance.m_categoryContexts, item => string.Compare(c_teamID, item.NameID) == 0);
		}
	}


	public static CollectionList[] AllCollectionLists
	{
		get
		{
			return Instance.m_categoryContexts;
		}
	}
}
