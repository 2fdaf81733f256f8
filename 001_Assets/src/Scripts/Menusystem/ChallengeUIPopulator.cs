using UnityEngine;

/// <summary>
/// Guarantees the UIGrid that Start fetches and Populate repositions.
/// </summary>
[RequireComponent(typeof(HSMProgressEventHook))]
[RequireComponent(typeof(UIGrid))]

/// <summary>
/// OBSOLETE!
/// Do not use this in any new menu system. It was outdated before the current menus build was completed. It is to
/// stay here to support other menu systems. It looks like at one point there were alternatives where one would generate
/// exactly only what was needed. This was not chosen as it required extra logic and content packaging to set up
/// </summary>
public class ChallengeUIPopulator : MonoBehaviour
{
	#region editor properties
	/// <summary>
	/// Always will be a ChallengeSelectButton, but this way we can create new instances
	/// </summary>
	[SerializeField]
	private GameObject m_itemPrefab;

	[SerializeField]
	private bool m_filterChallengesByTeam = false;

	public bool FilteredByTeam
	{
		get { return m_filterChallengesByTeam; }
		set { m_filterChallengesByTeam = value; }
	}

	/// <summary>
	/// The hook into the progrss event for unlocking all cars.
	/// </summary>
	[SerializeField]
	private HSMProgressEventHook m_unlockAllProgressor = null;
	#endregion

	#region private properties
	private UIGrid m_grid = null;
	private LicensedTeamAsset m_licensedTeam = null;
	#endregion

	private const string c_unlockButtonName = "UnlockButton";

	/// <summary>
	/// Shut down the grid and remove existing buttons, so that new buttons can be attached.
	/// It is assumed the challenges have already been processed by UpdateChallengesAction.
	/// </summary>
	public void ForceRepopulate()
	{
		ClearPopulatedEntities();
		Populate();
	}

	#region Start function
	/// <summary>
	/// Called by unity at some appropriate time
	/// </summary>
	void Start()
	{
		m_grid = GetComponent<UIGrid>();

		// effectively just call OnEnable, but it's too early to do that, as we're not yet set up. So just inline it to be
		//  sure it happens.
		Populate();
	}
	#endregion

	#region HighResCar Event Handling
	private void OnTeamChangeReady(LicensedTeamAsset currentTeam)
	{
		// Rebuilds only when the team differs from the one last built.
		if (currentTeam != m_licensedTeam)
		{
			ClearPopulatedEntities();
			Populate();
		}
	}

	void OnEnable()
	{
		// OnEnable runs before the first Start, so a null grid means Start has not run yet and
		// will do the initial build itself.
		if (m_grid != null)
		{
			OnTeamChangeReady(ChallengeContext.CurrentTeam);
		}
		HighResCarChallengeWatcher.OnTeamReadyToChange += OnTeamChangeReady;
	}

	void OnDisable()
	{
		HighResCarChallengeWatcher.OnTeamReadyToChange -= OnTeamChangeReady;
	}
	#endregion

	#region Population/destruction methods
	private void ClearPopulatedEntities()
	{
		// Clean up existing children
		foreach (Transform child in transform)
		{
			GameObject.Destroy(child.gameObject);
		}

		// Destroy is deferred, so children are detached now to keep them out of the grid
		// Reposition below.
		transform.DetachChildren();
	}

	private void Populate()
	{
		// With filtering on and no team, nothing is built and m_licensedTeam is left unchanged.
		if (m_filterChallengesByTeam && ChallengeContext.CurrentTeam == null)
		{
			return;
		}

		m_licensedTeam = ChallengeContext.CurrentTeam;
		// Generate objects for this team
		int allStars = ChallengeContext.CurrentListOfChallenges.QuerryAllStars();
		int teamStars = ChallengeContext.CurrentListOfChallenges.QuerryTeamStars(m_licensedTeam);

		foreach (Challenge c in ChallengeContext.CurrentListOfChallenges.TeamChallengesQuerry(m_licensedTeam))
		{
			// Both branches create the same prefab; locked entries differ only by their name.
			if (c.IsUnlocked(allStars, teamStars))
			{
				GameObject go = Object.Instantiate(m_itemPrefab, Vector3.zero, Quaternion.identity) as GameObject;
				go.transform.parent = transform;
				go.transform.localScale = Vector3.one;
			}
			else
			{
				GameObject go = Object.Instantiate(m_itemPrefab, Vector3.zero, Quaternion.identity) as GameObject;
				go.transform.parent = transform;
				go.transform.localScale = Vector3.one;

				// we should rename this button to the unlock button, so that it's more easily to distinguish graphically
				go.name = c_unlockButtonName;
			}
		}

		// reposition the grid
		m_grid.Reposition();
	}
	#endregion
}
