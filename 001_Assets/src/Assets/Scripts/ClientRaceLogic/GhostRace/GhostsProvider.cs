using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Add this to any scene holding GhostRacer references, it manages the resource bundle used to store the ghost data.
/// we aren't making this a singleton so you can have ghosts exported to different bundles (eg challenges) if it becomes
/// necessary, however I suspect the backend will be centralised and is just a waste of file space really.
/// </summary>
public class GhostsProvider : MonoBehaviour
{
	private static GhostsProvider s_instance	= null;

	/// <summary>
	/// Prefers the instance registered in Awake, then one found in the scene. Otherwise it creates
	/// a new GameObject carrying the component.
	/// </summary>
	internal static GhostsProvider Instance
	{
		get 
		{
			if(s_instance == null) 
			{
				DebugUtils.LogWarn("Ghost provider should be supplied staticaly in a scene");
				s_instance = FindObjectOfType(typeof (GhostsProvider)) as GhostsProvider;
				if(s_instance == null) 
				{
					DebugUtils.LogWarn("Creating Ghost provider!");
					var singleton	= new GameObject("GhostProvider (auto)");
					s_instance		= singleton.AddComponent<GhostsProvider>();
				}
			}

			return s_instance;
		}
	}

	// Use this for initialization
	void Awake()
	{
		// The first instance registers itself and stays disabled until Load. Any later instance
		// destroys its own GameObject.
		if(s_instance == null || s_instance == this)
		{
			s_instance	= this;
			enabled		= false;
		}
		else
		{
			DebugUtils.Assert("Should not have more then one GhostProvider", true);
			Destroy(gameObject);
		}
	}

    [SerializeField]
    private List<GhostRacer> m_ghosts;
    public List<GhostRacer> Ghosts
    {
	    get { return m_ghosts; }
    }


	private IBundleReference m_request;
	private IBundleReference m_bundle; 

	/// <summary>
	/// Clears the current list and starts a bundle request. Enabling the component lets Update poll
	/// that request.
	/// </summary>
	public void Load(string bundleName)
	{

		if(m_ghosts != null)
		{
			m_ghosts.Clear();
		}

		m_request = BundleCache.RequestBundle(bundleName);
		m_bundle	= null;

		enabled		= true;
	}

	internal bool IsReady
	{
		get { return m_bundle != null && m_bundle.IsReady; }
	}

	// Update is called once per frame
	void Update()
	{
		// Polls each frame until the request is ready or reports an error, and disables the
		// component either way. If the main asset is not a GhostList, the bundle is dropped and
		// Ghosts stays as Load left it.
		if(m_request != null)
		{
			if(m_request.IsReady)
			{
				// Get our reference	
				m_bundle		= m_request;
				m_request		= null;

				// Instantiate the first item in this bundle (This is the main asset)
				GhostList ghosts = m_bundle.Bundle.mainAsset as GhostList;
				if(ghosts != null)
				{
					// adopt all the ghosts stored within
					m_ghosts	= ghosts.Ghosts;
					enabled		= false;
				}
				else
				{
					m_request	= null;
					m_bundle	= null;
					enabled		= false;
				}
			}
			else if(m_request.Error != null)
			{
				m_bundle		= null;
				m_request		= null;
				enabled			= false;
			}
		}
		else
		{
			enabled				= false;
		}
	}

	/// <summary>
	/// Release resources to build size, if (for some reason) you don't need to resource to persist?
	/// </summary>
	public void Unload()
	{
		if(m_bundle != null)
		{
			if(m_ghosts != null)
			{
				m_ghosts.Clear();
			}

			m_bundle	= null;
		}
		
		m_request		= null;
	}
}
