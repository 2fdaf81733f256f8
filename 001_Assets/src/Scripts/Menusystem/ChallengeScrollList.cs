using System;

using UnityEngine;
using Fabric;

/// <summary>
/// Component for handling the 'scroll list' of challenges, including retrieving challenges, populating the prefabs, and restoring the scroll position.
/// </summary>
public class ChallengeScrollList : MonoBehaviour
{
	#region editor properties
	[SerializeField]
	private PrefabResource m_itemPrefab;

	[SerializeField]
	private PrefabResource m_tutorialPrefab;

	[SerializeField]
	private GameObject m_goToTutorialLabelPrefab;

	[SerializeField]
	private ChallengeListAlphaBarrier m_alphaBarrier;

	[SerializeField]
	private bool m_filterChallengesByTeam = false;

	public bool FilteredByTeam
	{
		get { return m_filterChallengesByTeam; }
		set { m_filterChallengesByTeam = value; }
	}

	/// <summary>
	/// The scroll view panel
	/// </summary>
	[SerializeField]
	private UIDraggablePanel m_dragPanel = null;

	[SerializeField]
	private float m_panelWidthOffset = 20f;

	[SerializeField]
	private UIPanel m_listPanel;

	[SerializeField]
	private UISprite m_scrollBarBGSprite;

	[SerializeField]
	private float m_jumpToOffset = 480f;

	/// <summary>
	/// The hook into the progress event for starting the next scene.
	/// </summary>
	[SerializeField]
	private HSMProgressEventHook m_playProgressor = null;
	
	/// <summary>
	/// The hook into the progress event for opening the mini shop popup.
	/// </summary>
	[SerializeField]
	private HSMProgressEventHook m_miniShopProgressor = null;
	
	/// <summary>
	/// It's a C# event that other classes can subscribe to to be notified when a player *chooses* a challenge.
	/// </summary>
	public Action<Challenge> ChallengeSelected;
	#endregion

	#region private properties
	private UIGrid m_grid = null;
	private LicensedTeamAsset m_licensedTeam = null;
	private bool m_hasStarted = false;

	/// <summary>
	/// Use this to say the button presses that are registered by this panel.
	/// Used to stop the onClick to occur in weird moments.
	/// </summary>
	private bool m_ignoreInput = false;
	public bool IgnoreInput
	{
		get { return m_ignoreInput; }
		set { m_ignoreInput = value; }
	}
	#endregion

	private const string c_unlockButtonName = "UnlockButton";

	private bool m_forceRefresh = false;

	/// <summary>
	/// Shut down the grid and remove existing challenges, so that new challenges can be attached.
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


		// need to set the weird UI elements properly
		float dragPanelWidth = Utilities.NGUIWidth - m_dragPanel.transform.localPosition.x + m_panelWidthOffset;
		
		Vector4 clipRegion = m_listPanel.clipRange;
		clipRegion.z = dragPanelWidth;
		// Centring at half the width makes the clip span local x 0 to the full width, e.g. width
		// 944 gives centre 472.
		clipRegion.x = clipRegion.z / 2f;
		m_listPanel.clipRange = clipRegion;

		Vector3 bgScale = m_scrollBarBGSprite.transform.localScale;
		bgScale.x = dragPanelWidth;
		m_scrollBarBGSprite.transform.localScale = bgScale;

		// we need to keep a copy of the team so we can test if we need to regenerate the list
		m_licensedTeam = ChallengeContext.CurrentTeam;

		// effectively just call OnEnable, but it's too early to do that, as we're not yet set up. So just inline it to be
		//  sure it happens.
		Populate();

		// we want to finish this Start stage before doing any repopulation events. Repop events shouldn't happen until the
		//  first Start has called.
		m_hasStarted = true;
		
		// Unsubscribed in OnDestroy rather than OnDisable, so stars awarded while hidden still set
		// m_forceRefresh and the next OnEnable rebuilds the list.
		UserProfile.OnBonusStarsAwarded += QueueRefreshList;
	}

	void OnDestroy()
	{
		m_tutorialPrefab.ClearReference();
		m_itemPrefab.ClearReference();

		UserProfile.OnBonusStarsAwarded -= QueueRefreshList;
	}
	#endregion

	private void OnTeamChangeReady(LicensedTeamAsset currentTeam)
	{
		// Before Start, OnEnable runs first and Start does the initial build, so m_hasStarted
		// blocks a double build. The flag is only cleared after a rebuild, so a refresh queued
		// while inactive waits for the next enable.
		if (m_forceRefresh || (currentTeam != m_licensedTeam && m_hasStarted))
		{
			ClearPopulatedEntities();
			Populate();
			m_forceRefresh = false;
		}
	}

	private void QueueRefreshList()
	{
		m_forceRefresh = true;
		if (gameObject.activeInHierarchy)
		{
			OnTeamChangeReady(ChallengeContext.CurrentTeam);
		}
	}

	#region HighResCar Event Handling
	void OnEnable()
	{
		OnTeamChangeReady(ChallengeContext.CurrentTeam);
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

		// Destroy only happens at the end of the frame, so children are detached now to keep them
		// out of the grid layout and out of the GetChild(1) lookup in Populate.
		transform.DetachChildren();
		m_alphaBarrier.ClearPanels();
	}

	private void Populate()
	{
		// With filtering on and no team, the list stays empty and m_licensedTeam keeps its old
		// value.
		if(m_filterChallengesByTeam && ChallengeContext.CurrentTeam == null)
		{
			return;
		}

		m_licensedTeam = ChallengeContext.CurrentTeam;
		// Generate objects for this team
		int allStars = ChallengeContext.CurrentListOfChallenges.QuerryAllStars();
		int teamStars = ChallengeContext.CurrentListOfChallenges.QuerryTeamStars(m_licensedTeam);

		GameObject currentChallengeRepresentation = null;

		// The tutorial is parented first so it is always child 0; team challenges start at index
		// 1.
		GameObject tutorial = m_tutorialPrefab.Instantiate(Vector3.zero, Quaternion.identity);
		tutorial.name = "000 Tutorial";
		tutorial.transform.parent = transform;
		tutorial.transform.localScale = Vector3.one;

		Challenge challenge = ChallengeContext.CurrentListOfChallenges.TutorialChallenge;

		ChallengePanel cp = tutorial.GetComponent<ChallengePanel>();
		// The tutorial is always shown as unlocked, whatever the star count.
		cp.Populate(challenge, true, allStars);

		tutorial.GetComponent<UIDragPanelContents>().draggablePanel = m_dragPanel;

		// bind the button
		UIButtonMessage btn = cp.GoToChallengeMessage;
		btn.target = gameObject;
		// The handler is found by name through UIButtonMessage, so renaming OnChallengePressed
		// silently breaks every panel button.
		btn.functionName = "OnChallengePressed";

		m_alphaBarrier.AddChallengePanel(tutorial);


		foreach (Challenge c in ChallengeContext.CurrentListOfChallenges.TeamChallengesQuerry(m_licensedTeam))
		{
			GameObject go = m_itemPrefab.Instantiate(Vector3.zero, Quaternion.identity);
			// Order is zero-padded to three digits, e.g. Order 7 with NameID "abc" gives "c007
			// abc".
			go.name = string.Format("c{0} {1}", c.Order.ToString("000"), c.NameID);
			go.transform.parent = transform;
			go.transform.localScale = Vector3.one;

			cp = go.GetComponent<ChallengePanel>();
			// A challenge is playable only once the user journey is Over and its star thresholds
			// are met.
			cp.Populate(c, UserJourneyContext.CurrentStage == UserJourneyContext.UserJourneyStage.Over && c.IsUnlocked(allStars, teamStars), allStars);

			go.GetComponent<UIDragPanelContents>().draggablePanel = m_dragPanel;

			// bind the button
			btn = cp.GoToChallengeMessage;
			btn.target = gameObject;
			btn.functionName = "OnChallengePressed";

			m_alphaBarrier.AddChallengePanel(go);

			if(ChallengeContext.CurrentChallenge == c)
			{
				currentChallengeRepresentation = go;
			}
		}

		// reposition the grid
		m_grid.Reposition();
		// The drag is reset to the start before the jump below, which is worked out from that
		// position.
		m_dragPanel.SetDragAmount(0f, 0f, false);
		
		// if the challenge screen UI has set our current challenge, then start the scroll view at the current challenge
		//  though only if we're not in tutorial
		if (currentChallengeRepresentation == null && UserProfile.IsTutorialComplete)
		{
			// Falls back to the first team challenge, skipping the tutorial at index 0.
			currentChallengeRepresentation = transform.GetChild(1).gameObject;
		}

		if(currentChallengeRepresentation != null)
		{
			// Pulls the target back by m_jumpToOffset so it sits in from the left edge, e.g. x
			// 1500 - 480 = 1020 plus the grid offset. Y is zeroed so only horizontal scrolling
			// happens, and the result is negated because content moves the opposite way.
			Vector3 desiredPosition = currentChallengeRepresentation.transform.localPosition - Vector3.right * m_jumpToOffset;
			desiredPosition += m_grid.transform.localPosition;
			desiredPosition.y = 0f;
			Utilities.JumpTo(m_dragPanel, -desiredPosition);
		}

		// constrain the interactions
		m_dragPanel.RestrictWithinBounds(true);
		m_dragPanel.UpdateScrollbars(false);

		// smudge the grid position to make sure it's 0, 0 (just in case my maths is off above)
		foreach(Transform t in m_grid.transform)
		{
			// Only z is reset; the x and y set by Reposition are kept.
			t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, 0f);
		}
	}

	public void RepopulateChallengePanels()
	{
		if(m_licensedTeam != ChallengeContext.CurrentTeam)
		{
			// we don't have a full refresh on the repopulation of challenge panels. If a player has gone to the instant inventory screen and
			//  bought cars, they will always see the need to unlock a car, because we cancel an unlock event if the player cancels the instant
			//  inventory.
			// OR
			// if we've passed the unlock event due to duels/chase the aces/qualifying onwards
			// OR
			// If the user has taken us here from a d-marker on another car, and it's already empty and loaded. it needs to be loaded.
			// in any of these cases, we want to abort this repopulation, because we will buffer the update, and get it once we have entered
			//  the race, and properly reset to the new team.
			return;
		}

		int allStars = ChallengeContext.CurrentListOfChallenges.QuerryAllStars();
		int teamStars = ChallengeContext.CurrentListOfChallenges.QuerryTeamStars(m_licensedTeam);

		foreach(Transform t in m_grid.transform)
		{
			ChallengePanel cp = t.GetComponent<ChallengePanel>();
			Challenge c = cp.AttachedChallenge;
			if(c.Mode == Challenge.ChallengeMode.Tutorial)
			{
				// Tutorial panels are always repopulated as unlocked, matching Populate.
				cp.Populate(c, true, allStars);
			}
			else
			{
				cp.Populate(c, UserJourneyContext.CurrentStage == UserJourneyContext.UserJourneyStage.Over && c.IsUnlocked(allStars, teamStars), allStars);
			}
		}
	}

	#endregion

	#region blatantly ripped from CharacterSelection.cs
	/// <summary>
	/// Called when a childrens button has been pressed, which broadcasts up to this object.
	/// We're only interested in the button presses from the challenge panels. Active button press logic
	/// should go into this function to capture the custom logic required of clicking a challenge to start it in a mini game.
	/// </summary>
	public void OnChallengePressed(GameObject btn)
	{
		// Set by callers to drop clicks while this panel should not react.
		if (m_ignoreInput)
		{
			return;
		}

		// The click comes from a button inside the panel, so the panel is found by walking up its
		// parents.
		ChallengePanel panel = Utilities.FindAncestor(btn.transform, typeof(ChallengePanel)) as ChallengePanel;
		Challenge challenge = panel.AttachedChallenge;

		// A locked panel opens the mini shop for that challenge's team instead of starting it.
		if (panel.IsLocked)
		{
			MiniShopPopup.Team = challenge.PlayerTeam;
			m_miniShopProgressor.Progress(m_miniShopProgressor.gameObject);
			AnalyticsManager.LogEvent<StoreScreenOpened>(new StoreScreenOpened() { EnteredFrom = "Challenge List", ShopType = "Popup" });
			BackKeyEnums.m_menuState = menuState.CHALLENGE_STORE;
		}
		else
		{
			DoChallengeSelectedLogic(challenge);
		}
	}
	public void DoChallengeSelectedLogic(Challenge c)
	{
		// Set before progressing so the next scene reads the chosen challenge.
		ChallengeContext.CurrentChallenge = c;
		ChallengeContext.CurrentChallenge.HasBeenPlayed = true;
		if (c.Mode == Challenge.ChallengeMode.Tutorial)
		{
			// The tutorial challenge comes from the list rather than from a team, so it takes the
			// currently selected team.
			ChallengeContext.CurrentChallenge.PlayerTeam = ChallengeContext.CurrentTeam;
		}

		// we should trigger the race engine here to start the selected challenge.
		m_playProgressor.Progress(gameObject);

		// Subscribers are told only after the play progress has been triggered.
		if(ChallengeSelected != null)
		{
			ChallengeSelected(c);
		}
	}

	#endregion
}
