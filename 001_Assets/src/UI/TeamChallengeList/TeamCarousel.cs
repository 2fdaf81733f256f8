using UnityEngine;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Utility class that centers an object during a spring panel snap
/// </summary>
public class TeamCarousel : MonoBehaviour 
{
	/// <summary>
	/// Called at most once, from Start, depending on whether a saved team was found.
	/// </summary>
	public System.Action WentToStartTeam;
	public System.Action WentToLastTeam;

	[SerializeField] private UIGrid m_grid;                         
	[SerializeField] private UIDraggablePanel m_dragPanel;         
	[SerializeField] private float m_springStrength = 8f;           
	[SerializeField] private PrefabResource m_teamBtnPrefab;         
	[SerializeField] private LicensedTeamIndex m_teamIndex;
	[SerializeField] private CenteredScrollPanel m_centerScroll;
	[SerializeField] private UICenterOnChild m_centerOnChild;

	[SerializeField] private UISprite[] m_pips;
	[SerializeField] private UISprite m_primaryPipBackground;
	[SerializeField] private UISprite m_secondaryPipBackground;
	[SerializeField] private SpringUIShowHide m_safetyShow;

	[SerializeField] private string m_allCompletedStarSpriteName = "PaginationStar";
	[SerializeField] private float m_openPanelClipWidth = 1136.0f;
	[SerializeField] private float m_openPanelClipSoftness = 500.0f;
	[SerializeField] private float m_closedPanelClipWidth = 275.0f;
	[SerializeField] private float m_closedPanelClipSoftness = 20.0f;
	[SerializeField] private float m_changeTeamDelay = 0.7f;

	private bool m_firstSelect = true;
	private bool m_ignoreInput = false;

	// our spring related functions
	private float m_changeTeamTimer = 0.0f;
	private LicensedTeamAsset m_targetTeam;
	private float m_lastClippingX = 0.0f;

	// our buttons we have instantiated
	private GameObject m_lastCenteredButton;
	private Dictionary<LicensedTeamAsset, TeamCarouselButton> m_buttonMappings = 
		new Dictionary<LicensedTeamAsset, TeamCarouselButton>();

	// for widening / shrinking the panel
	private float m_targetPanelClipWidth;
	private float m_targetPanelClipSoftness;

	public bool IgnoreInput
	{
		get 
		{
			return m_ignoreInput;
		}
		set 
		{
			m_ignoreInput = value;
			// Also disables dragging, so the carousel cannot be swiped while input is ignored.
			m_dragPanel.enabled = !value;
		}
	}

	// Use this for initialization
	void Start() 
	{
		m_targetPanelClipWidth = m_openPanelClipWidth;
		m_targetPanelClipSoftness = m_openPanelClipSoftness;

		TeamCarouselButton selectedTeam = null;
		TeamCarouselButton starterTeam = null;

		for ( int i = 0; i < (int)m_teamIndex.LicensedTeams.Length; ++i )
		{
			LicensedTeamAsset team = m_teamIndex.LicensedTeams[i];

			// instantiate our prefab
			GameObject newTeam = Utilities.AddNGUIChildNonPrefab( m_grid.gameObject, m_teamBtnPrefab.Instantiate() );
			// Ladder position 3 gives a prefix of "03", which keeps names in ladder order up to
			// 99.
			newTeam.name = team.LadderPosition.ToString("00") + team.NameID;

			// show the team's sprite on the button
			UISprite teamButtonSprite = newTeam.GetComponentInChildren<UISprite>();
			teamButtonSprite.spriteName = team.SpriteName;

			// populate our script with team asset information
			TeamCarouselButton teamButton = newTeam.GetComponentInChildren<TeamCarouselButton>();
			teamButton.Team = team;

			// make sure that it carries the scroll
			UIDragPanelContents dragPanelBridge = newTeam.GetComponentInChildren<UIDragPanelContents>();
			dragPanelBridge.draggablePanel = m_dragPanel;

			// bind the event for when the team button gets clicked
			UIButtonMessage buttonMessage = newTeam.GetComponentInChildren<UIButtonMessage>();
			buttonMessage.target = gameObject;
			// UIButtonMessage calls the private OnClick by name. Renaming it breaks the click with
			// no compile error.
			buttonMessage.functionName = "OnClick";

			// make the image perfect
			teamButtonSprite.MakePixelPerfect();

			// the first team on the ladder is our starter team
			if ( team.LadderPosition == 1 )
			{
				starterTeam = teamButton;
			}

			if ( ChallengeContext.CurrentTeam == team )
			{
				selectedTeam = teamButton;
			}

			m_buttonMappings[team] = teamButton;

			System.Collections.Generic.IEnumerable<Challenge> challenges = ChallengeContext.CurrentListOfChallenges.TeamChallengesQuerry( team );
			if ( ChallengeContext.CurrentListOfChallenges.QueryCompletedChallenges( challenges ) == challenges.Count() )
			{
				// Pips are indexed by LadderPosition - 1, so m_pips must cover every ladder
				// position. A team with zero challenges counts as complete, since 0 == 0.
				m_pips[team.LadderPosition-1].spriteName = m_allCompletedStarSpriteName;
			}
		}

		// prepare our grid and our panel
		m_grid.Reposition();
		m_centerScroll.RefreshItems();

		m_centerOnChild.onFinished += OnCenter;
		m_dragPanel.onDragFinished += OnDragFinished;

		// Highlights the first pip before any selection. SelectTeam then moves it.
		SetPip( 0 );

		// if we have a prior saved team, lets skip to it
		if ( selectedTeam != null )
		{
			// A saved team wins over the starter team. If neither is found, nothing is selected
			// and no callback fires.
			ScrollToButton( selectedTeam );
			if(WentToLastTeam != null)
			{
				WentToLastTeam();
			}
		}
		// if not, then we need to start at team 1
		else if ( starterTeam != null )
		{
			SelectTeam( starterTeam.Team );
			if(WentToStartTeam != null)
			{
				WentToStartTeam();
			}
		}
	}

	private void ScrollToButton( TeamCarouselButton goToBtn )
	{
		if ( goToBtn != null )
		{
			Utilities.Reset( m_dragPanel, m_grid, goToBtn.transform.parent );
			SelectTeam( goToBtn.Team );
		}
	}

	// Update is called once per frame
	void Update() 
	{
		Vector4 clippingRange = m_dragPanel.panel.clipRange;
		// Uses deltaTime as the lerp factor, so each frame closes about deltaTime of the remaining
		// gap, roughly 1.7% at 60 fps.
		clippingRange.z = Mathf.Lerp( clippingRange.z, m_targetPanelClipWidth, Time.deltaTime );
		m_dragPanel.panel.clipRange = clippingRange;

		Vector2 clippingSoftness = m_dragPanel.panel.clipSoftness;
		clippingSoftness.x = Mathf.Lerp( clippingSoftness.x, m_targetPanelClipSoftness, Time.deltaTime );
		m_dragPanel.panel.clipSoftness = clippingSoftness;

		// using a timer to delay the state change
		if ( m_targetTeam != null )
		{
			// compare the distance after the frame to see if we think its moving. if so, reset
			if ( Mathf.Abs(m_lastClippingX-clippingRange.x) >= 1.0f )
			{
				// Any clip movement of 1 unit or more restarts the countdown. The team is selected
				// only after the panel has rested for m_changeTeamDelay.
				m_changeTeamTimer = 0.0f;
			}

			// save for next time
			m_lastClippingX = clippingRange.x;

			// if we are still ticking, check to see if we have finished the process
			if ( m_changeTeamTimer > 0.0f )
			{
				m_changeTeamTimer -= Time.deltaTime;
				if ( m_changeTeamTimer <= 0.0f )
				{
					// we completed so set the team
					SelectTeam( m_targetTeam );

					// release the team since it is now active
					m_targetTeam = null;
				}
			}
		}
	}

	private void StartSelectDelayTimer( LicensedTeamAsset team )
	{
		// intro safety can sometimes trigger this early, lets protect against that
		if ( m_safetyShow == null || m_safetyShow.State == SpringUIShowHide.SpringState.Shown )
		{
			// Centering is ignored unless the safety show is missing or fully shown.
			m_targetTeam = team;
			m_changeTeamTimer = m_changeTeamDelay;
			m_lastClippingX = m_dragPanel.panel.clipRange.x;
		}
	}

	private void OnDestroy()
	{
		// Releases the prefab reference used to spawn the buttons.
		m_teamBtnPrefab.ClearReference();
	}

	private void OnCenter()
	{
		GameObject center = m_centerOnChild.centeredObject;
		if ( center != null )
		{
			TeamCarouselButton btn = center.GetComponentInChildren<TeamCarouselButton>();

			// The centered object must contain a TeamCarouselButton, or btn is null here.
			StartSelectDelayTimer( btn.Team );
			TakeScreenshotState.imgFileName = btn.Team.name;

			m_lastCenteredButton = center;

			// From now on, SelectTeam may advance the user journey.
			m_firstSelect = false;
		}
	}

	private void OnScrollFinished()
	{
		m_centerOnChild.Recenter();
	}

	private void OnDragFinished()
	{
	}

	private void OnClick( GameObject btn )
	{
		if ( m_ignoreInput == true )
		{
			return;
		}

		// Clicking the centered button does nothing. Other buttons scroll, then recenter, which
		// reaches OnCenter and the delay timer.
		if ( m_lastCenteredButton == null || btn.transform.parent != m_lastCenteredButton.transform )
		{
			Utilities.ScrollTo( m_dragPanel, m_grid, 
				btn.transform.parent, 
				new SpringPanel.OnFinished(OnScrollFinished), m_springStrength );
		}
	}

	private void SelectTeam( LicensedTeamAsset team )
	{
		// While input is ignored, even timer-driven selection is dropped. Update still clears
		// m_targetTeam, so that pick is lost.
		if ( m_ignoreInput == true )
		{
			return;
		}

		ChallengeContext.CurrentTeam = team;
		// An out-of-range ladder position dims every pip, since SetPip never indexes with it.
		SetPip( team.LadderPosition-1 );
		m_primaryPipBackground.color = team.PrimaryColor;
		m_secondaryPipBackground.color = team.SecondaryColor;

		// move the user on the challenge list scroll 
		if ( !m_firstSelect && UserJourneyContext.CurrentStage == UserJourneyContext.UserJourneyStage.TeamCarousel )
		{
			UserJourneyContext.CurrentStage = UserJourneyContext.UserJourneyStage.SwipeChallengeList;
		}
	}

	private void SetPip( int selected )
	{
		for ( int i = 0; i < (int)m_pips.Length; ++i )
		{
			m_pips[i].alpha = (i == selected) ? 1.0f : 0.5f;
		}
	}

	public void OpenClipping()
	{
		m_targetPanelClipWidth = m_openPanelClipWidth;
		m_targetPanelClipSoftness = m_openPanelClipSoftness;
	}

	public void CloseClipping()
	{
		m_targetPanelClipWidth = m_closedPanelClipWidth;
		m_targetPanelClipSoftness = m_closedPanelClipSoftness;
	}

	private void OnEnable()
	{
		// On the first enable, which runs before Start, the mappings are empty, so this does
		// nothing. Later, it scrolls to a team changed elsewhere.
		if(m_buttonMappings.ContainsKey(ChallengeContext.CurrentTeam) && m_centerOnChild.centeredObject != null
			&& m_buttonMappings[ChallengeContext.CurrentTeam] != m_centerOnChild.centeredObject.GetComponentInChildren<TeamCarouselButton>())
		{
			ScrollToButton(m_buttonMappings[ChallengeContext.CurrentTeam]);
		}
	}

	private void OnDisable()
	{
		// Commits a pending team at once, so disabling mid-countdown does not lose the choice.
		if ( m_targetTeam != null )
		{
			if ( m_changeTeamTimer > 0.0f )
			{
				m_changeTeamTimer = 0.0f;

				SelectTeam( m_targetTeam );

				// release the team since it is now active
				m_targetTeam = null;
			}
		}
	}
}
