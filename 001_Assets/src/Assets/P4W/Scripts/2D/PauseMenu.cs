/*
 * Runs the pause menu as a state machine with three states: menu, controls and brief. The current
 * state decides what the exit area or back key does. From the menu it progresses out through the
 * hook; from a sub-panel it plays that panel's off animation and returns to the menu.
 * BackKeyEnums.m_menuState tracks which state is showing, so the back key polled in Update is
 * routed through OnExitAreaPressed. Start mirrors the images for left-handed users and enters the
 * menu state.
 */
using UnityEngine;

public class PauseMenu : StateMachine<PauseMenu>
{
  [SerializeField] private HSMProgressEventHook m_progressHook;
  [SerializeField] private GameObject m_animateBriefOffGO;
  [SerializeField] private GameObject m_animateControlsOffGO;
  [SerializeField] private Animation[] m_watchedAnimations;
  
  [SerializeField]
    private UISprite[] m_flipImagesOnHandedness;


  private abstract class PauseMenuState : State<PauseMenu>
  {
    public abstract void OnExitAreaPressed();
  }
  
  private class State_Menu : PauseMenuState
  {
    public override void OnExitAreaPressed()
    {
      Owner.DoExit();
    }
  }
  
  private class State_Controls : PauseMenuState
  {
    public override void OnExitAreaPressed()
    {
      // Sending OnClick to this object plays the panel's animate-off before control returns to the
      // menu state.
      Owner.m_animateControlsOffGO.SendMessage("OnClick");
      ChangeState( Owner.m_menuState );
    }
  }
  
  private class State_Brief : PauseMenuState
  {
    public override void OnExitAreaPressed()
    {
      Owner.m_animateBriefOffGO.SendMessage("OnClick");
      ChangeState( Owner.m_menuState );
    }
  }
  
  /// <summary>
  /// The three state objects are created once and reused on each change.
  /// </summary>
  private State_Menu    m_menuState = new State_Menu();
  private State_Controls m_controlsState = new State_Controls();
  private State_Brief    m_briefState = new State_Brief();
  
  void Start()
  {
	if( UserProfile.IsLeftHanded  )
	{
		for( int i = 0; i < m_flipImagesOnHandedness.Length; ++i )
		{
			Vector3 scale = m_flipImagesOnHandedness[i].transform.localScale;
			scale.x *= -1.0f;
			m_flipImagesOnHandedness[i].transform.localScale = scale;
		}
	}
	ChangeState(m_menuState);
  }
  
  /// <summary>
  /// Ignored while any watched animation is playing. Because Update clears the back key flag before
  /// calling here, a back press made during an animation is dropped. PAUSE_CONTROL and PAUSE_BRIEF
  /// map back to PAUSE_MENU and every other state maps to NONE; after that, the current state's own
  /// handler runs.
  /// </summary>
  void OnExitAreaPressed()
  {
    if( AnimationsInProgress == false )
    {
      BackKeyEnums.m_activeBackKey = false;

      switch( BackKeyEnums.m_menuState )
      {
        case menuState.PAUSE_CONTROL:
        case menuState.PAUSE_BRIEF:
        BackKeyEnums.m_menuState = menuState.PAUSE_MENU;
        break;
      
        case menuState.PAUSE_MENU:
        BackKeyEnums.m_menuState = menuState.NONE;
        break;

        default:
          BackKeyEnums.m_menuState = menuState.NONE;
        break;
      }
      
      ((PauseMenuState)CurrentState).OnExitAreaPressed();
    }
  }
  
  void OnShowBriefClicked()
  {
    BackKeyEnums.m_menuState = menuState.PAUSE_BRIEF;
    
    ChangeState( m_briefState );
  }
  
  void OnShowControlsClicked()
  {
    BackKeyEnums.m_menuState = menuState.PAUSE_CONTROL;

	ChangeState( m_controlsState );
  }
  
  void DoExit()
  {
    m_progressHook.Progress( gameObject );
  }
  
  /// <summary>
  /// True if any watched animation is both enabled and playing; an empty array always yields false.
  /// </summary>
  public bool AnimationsInProgress {
    get {
      for( int i = 0; i < m_watchedAnimations.Length; i++ )
      {
        if( m_watchedAnimations[i].isPlaying && m_watchedAnimations[i].enabled )
        {
          return true;
        }
      }
      return false;
    }
  }
  
  
  /// <summary>
  /// The back key is handled only in the three pause menu states; in any other menu state the flag
  /// is left for other screens to handle.
  /// </summary>
  void Update()
  {
    if( BackKeyEnums.m_activeBackKey )
    {
      switch( BackKeyEnums.m_menuState )
      {
        default:
          
          break;
        
        case menuState.PAUSE_CONTROL:
        case menuState.PAUSE_BRIEF:
        case menuState.PAUSE_MENU:
        BackKeyEnums.m_activeBackKey = false;
        OnExitAreaPressed();
        break;
      }
    }
  }
  
}
