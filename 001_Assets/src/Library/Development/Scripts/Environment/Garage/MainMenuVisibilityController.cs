/*
 * Decides which main-menu panels are visible as the player moves between the car, challenge list,
 * options, store, snapshot and collection screens. Each screen is a nested state class. Its Enter
 * hooks panel events and shows or hides the springs, its Exit unhooks them, and its handlers
 * switch screens through ChangeState. Update waits until a PodiumViewSelector exists in the scene,
 * then enters the car view and calls UpdateLogic every frame. The states share the owner's
 * serialized panels, the static BackKeyEnums menu state read by the back-key check, and a set of
 * string flags exposed through the public IsFlagSet.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MainMenuVisibilityController: StateMachine<MainMenuVisibilityController>
{
  
    #region States
    /// <summary>
    /// The state objects are static, so one instance of each is shared by every controller, and a
    /// field such as State_CarView.m_finishedCameraTransition keeps its value between entries.
    /// </summary>
    private static State_CarView s_stateCarView = new State_CarView();
    private static State_ChallengeView s_stateChallengeView = new State_ChallengeView();
    private static State_OptionsView s_stateOptionsView = new State_OptionsView();
    private static State_StoreView s_stateStoreView = new State_StoreView();
    private static State_SnapshotView s_stateSnapshotView = new State_SnapshotView();
    private static State_CollectionView s_stateCollectionView = new State_CollectionView();
    #endregion

    /// <summary>
    /// Not serialized but looked up in Update; until it is found the state machine is never
    /// started.
    /// </summary>
    private PodiumViewSelector m_viewSelector;
    [SerializeField] private GameObject m_ExitPanel;

    [SerializeField] private ChallengeListPullOut m_challengeLisPullOut;
    [SerializeField] private ChallengeScrollList  m_challengeScrollList;
    [SerializeField] private PodiumTopBarUI       m_topBar;
    [SerializeField] private SpringUIShowHide     m_topBarSpring;    
    [SerializeField] private SpringUIShowHide     m_teamSelectSpring;
    [SerializeField] private GameObject           m_teamSelectLockOverlay;
    [SerializeField] private TeamCarousel         m_teamCarousel;
    [SerializeField] private SpringUIShowHide     m_musicAndCameraSpring;
    [SerializeField] private CollectionPanelController m_collectionPanel;
    [SerializeField] private Unlockable m_collectionUnlockable; //used to know if the player currently owns the collections unlockable or not
    /// <summary>
    /// True until the first State_CarView.Enter, which runs the intro or return-from-race camera
    /// path; every later entry only shows the panels.
    /// </summary>
    private bool m_initialEnter = true;
    /// <summary>
    /// Gates the exit dialog: State_ChallengeView.Enter clears it so a back press there never
    /// offers to quit, and State_CarView.Execute sets it again.
    /// </summary>
    private bool m_IsmainMenuToChalange = true;

    /// <summary>
    /// Last journey stage seen by State_CarView.Execute, compared with
    /// UserJourneyContext.CurrentStage to detect a change.
    /// </summary>
    private UserJourneyContext.UserJourneyStage m_lastJourneyStage;

    void Awake()
    {
        // Seeded here so the stage already current at load is not treated as a change.
        m_lastJourneyStage = UserJourneyContext.CurrentStage;
        m_ExitPanel.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // A back press is consumed only on the main menu or when no menu state is set, and the
        // flag is cleared so one press opens one dialog.
        if (BackKeyEnums.m_activeBackKey == true)
        {
            if (BackKeyEnums.m_menuState == menuState.NONE || BackKeyEnums.m_menuState == menuState.MAINMENU)
            {
                BackKeyEnums.m_activeBackKey = false;
                if (m_IsmainMenuToChalange == true)
                {
                    // Both OnclickOkButton and onClickCancelButton remove both subscriptions, so
                    // whichever way the dialog closes, neither handler stays attached for the next
                    // dialog.
                    EtceteraAndroidManager.alertButtonClickedEvent += OnclickOkButton;
                    EtceteraAndroidManager.alertCancelledEvent += onClickCancelButton;
                    
                    string msg = Localiser.Instance.GetString("exit_confirmation_txt");
                    string title = Localiser.Instance.GetString("exit_confirmation_title");
                    // The button labels passed here are the same strings OnclickOkButton compares
                    // against, so renaming one label changes both.
                    EtceteraAndroid.showAlert(title.ToUpper(), msg, m_okButton, m_cancelButton);
                }
            }
        }

        // The selector may not exist yet at Awake, so the scene is searched every frame until it
        // is found; the first success enters the car view.
        if (m_viewSelector == null)
        {
            m_viewSelector = FindObjectOfType(typeof(PodiumViewSelector)) as PodiumViewSelector;
            if (m_viewSelector != null)
            {
                ChangeState(s_stateCarView);
            }
        }
        // Called after the selector check, so on the frame the selector is found ChangeState has
        // already run.
        UpdateLogic();
    }

    string m_okButton = "Ok";
    string m_cancelButton = "Cancel";

    /// <summary>
    /// Receives the label of the pressed button; only a match with m_okButton quits the
    /// application.
    /// </summary>
    void OnclickOkButton(string msg)
    {
        if (m_okButton.Equals(msg))
        {
            Application.Quit();
        }
        else if (m_cancelButton.Equals(msg))
        {
        }
        EtceteraAndroidManager.alertButtonClickedEvent -= OnclickOkButton;
        EtceteraAndroidManager.alertCancelledEvent -= onClickCancelButton;
    }

    void onClickCancelButton()
    {
        Debug.Log(" ----------------onClickCancelButton------------------ ");
        EtceteraAndroidManager.alertButtonClickedEvent -= OnclickOkButton;
        EtceteraAndroidManager.alertCancelledEvent -= onClickCancelButton;
    }

    private void OnEnable()
    {
        // Changes made while disabled are missed because the subscription is removed in OnDisable,
        // so the overlay is synced to the current lock state before subscribing again.
        if (m_teamSelectLockOverlay != null && m_teamSelectLockOverlay.activeSelf != HighResCarChallengeWatcher.LockCarouselle)
        { //proper setting of the overlay
            m_teamSelectLockOverlay.SetActive(HighResCarChallengeWatcher.LockCarouselle); 
        }
        HighResCarChallengeWatcher.OnCarouseleLockStateChange += OnLockTeamSelectPannel;
    }


    private void OnDisable()
    {
        HighResCarChallengeWatcher.OnCarouseleLockStateChange -= OnLockTeamSelectPannel;
    }

    /// <summary>
    /// While the carousel is locked, the overlay is shown and input on both the challenge list and
    /// the team carousel is ignored; unlocking reverses all three.
    /// </summary>
    private void OnLockTeamSelectPannel(bool newState)
    {
        if (m_teamSelectLockOverlay != null)
        {
            m_teamSelectLockOverlay.SetActive(newState); 
        }
        m_challengeScrollList.IgnoreInput = newState;
        m_teamCarousel.IgnoreInput = newState;
    }

    /// <summary>
    /// Searches the scene on every call and switches every PinchZoom, so camera gestures stop while
    /// a panel is being dragged.
    /// </summary>
    private void ToggleCameraRotateInput(bool on)
    {
        foreach (PinchZoom controller in FindObjectsOfType(typeof(PinchZoom)))
        {
            controller.enabled = on;
        }
    }

    #region Flags
    /// <summary>
    /// Only State_SnapshotView uses these, with its "SnapshotViewReady" name; as a set, adding
    /// twice or removing a missing name has no effect.
    /// </summary>
    private HashSet<string> m_flags = new HashSet<string>();

    public bool IsFlagSet(string name)
    {
        return m_flags.Contains(name);
    }

    private void ClearFlag(string name)
    {
        m_flags.Remove(name);
    }
    private void SetFlag(string name)
    {
        m_flags.Add(name);
    }
    #endregion

    #region State_CarView
    // Views what we want to see on initial launch, position on the car
    private class State_CarView : State<MainMenuVisibilityController>
    {
        /// <summary>
        /// False while the intro or return camera transition runs; Execute ignores journey changes
        /// until it is true again.
        /// </summary>
        private bool m_finishedCameraTransition = true;

        public override void Enter()
        {
            // Each subscription here is removed in Exit; because the state object is shared and
            // re-entered, one left out of Exit would keep firing in other states and be added
            // twice on the next entry.
            Owner.m_challengeLisPullOut.AboutToShow += OnChallengeListShow;
            Owner.m_challengeLisPullOut.AboutToHide += OnChallengeListHide;
            Owner.m_challengeLisPullOut.DragDown += OnChallengeListDrag;
            Owner.m_challengeLisPullOut.DragUp += OnChallengeListDragRelease;
            Owner.m_topBar.AboutToShowSettings += OnSettingsShow;
            Owner.m_topBar.AboutToShowStore += OnStoreShow;
            Owner.m_collectionPanel.CurrentPullout.AboutToOpenEvent += OnCollectionPanelOpen;
            Owner.m_collectionPanel.CurrentPullout.MainTab.DragStartEvent += OnCollectionPanelDragStart;
            Owner.m_collectionPanel.CurrentPullout.MainTab.DragEndEvent += OnCollectionPanelDragEnd;           
            // First entry only. After a finished challenge the camera goes from the loading view
            // to the default view; otherwise the intro view plays. Either way all panels stay
            // hidden until the transition handler shows them.
            if (Owner.m_initialEnter == true)
            {
                if (RaceContext.ChallengeFinished)
                {
                    // the player finished a challenge
                    Owner.m_viewSelector.ToLoadingView(true);
                    Owner.m_viewSelector.ToDefaultView(false);
                    // The handler removes itself when it fires, so it runs once per transition.
                    Owner.m_viewSelector.Controllers[0].TransitionFinished += OnReturnCameraTransitionFinished;
                }
                else
                {
                    // first run of the application, start intro camera sequence
                    Owner.m_viewSelector.ToIntroView();
                    Owner.m_viewSelector.Controllers[0].TransitionFinished += OnIntroCameraTransitionFinished;
                }
                Owner.m_challengeLisPullOut.Hide(true);
                Owner.m_teamSelectSpring.Hide();
                Owner.m_topBarSpring.Hide();
                Owner.m_collectionPanel.Hide();
                Owner.m_musicAndCameraSpring.Hide();
                m_finishedCameraTransition = false;
                // Music starts only on the first entry; OnChallengeSelected stops it.
                AudioManager.PlaySound("FE_Music", Owner.gameObject);
            }
            else
            {
                // While the journey is not Over, Hide gets true only at the SelectTeam stage, and
                // the collection panel appears only if its unlockable is owned; once Over, the
                // panel is shown regardless.
                if (UserJourneyContext.CurrentStage != UserJourneyContext.UserJourneyStage.Over)
                {
                    Owner.m_challengeLisPullOut.Hide(UserJourneyContext.CurrentStage == UserJourneyContext.UserJourneyStage.SelectTeam);
                    if (!Owner.m_collectionUnlockable.IsOwned)
                    {
                        Owner.m_collectionPanel.Hide();
                    }
                    else
                    {
                        Owner.m_collectionPanel.Show();
                    }
                }
                else
                {
                    Owner.m_challengeLisPullOut.Hide(false);
                    Owner.m_collectionPanel.Show();
                }
                Owner.m_teamSelectSpring.Show();
                Owner.m_topBarSpring.Show();
                Owner.m_musicAndCameraSpring.Show();
            }
            Owner.m_initialEnter = false;
        }

        public override void Execute()
        {
            // Reacts only when the stage has changed and no camera transition is running; the
            // stored stage is updated only then, so a change during a transition is handled once
            // it ends.
            if (Owner.m_lastJourneyStage != UserJourneyContext.CurrentStage && m_finishedCameraTransition)
            {
                if (UserJourneyContext.CurrentStage == UserJourneyContext.UserJourneyStage.SwipeChallengeList)
                {
                    Owner.m_challengeLisPullOut.Hide(false);
                }

                Owner.m_lastJourneyStage = UserJourneyContext.CurrentStage;
            }
            // Restores the exit-dialog gate cleared by State_ChallengeView.Enter.
            if (Owner.m_IsmainMenuToChalange == false)
            {
                Owner.m_IsmainMenuToChalange = true;
            }
        }

        public override void Exit()
        {
            Owner.m_challengeLisPullOut.AboutToShow -= OnChallengeListShow;
            Owner.m_challengeLisPullOut.AboutToHide -= OnChallengeListHide;
            Owner.m_challengeLisPullOut.DragDown -= OnChallengeListDrag;
            Owner.m_challengeLisPullOut.DragUp -= OnChallengeListDragRelease;
            Owner.m_topBar.AboutToShowSettings -= OnSettingsShow;
            Owner.m_topBar.AboutToShowStore -= OnStoreShow;
            Owner.m_collectionPanel.CurrentPullout.AboutToOpenEvent -= OnCollectionPanelOpen;
            Owner.m_collectionPanel.CurrentPullout.MainTab.DragStartEvent -= OnCollectionPanelDragStart;
            Owner.m_collectionPanel.CurrentPullout.MainTab.DragEndEvent -= OnCollectionPanelDragEnd;
        }

        /// <summary>
        /// Opening the list moves to the challenge view, and at the SwipeChallengeList stage the
        /// journey advances to GoToTutorial.
        /// </summary>
        private void OnChallengeListShow()
        {
            ChangeState(s_stateChallengeView);
            // Flip the controller's state of the user journey to the next state
            if (UserJourneyContext.CurrentStage == UserJourneyContext.UserJourneyStage.SwipeChallengeList)
            {
                UserJourneyContext.CurrentStage=UserJourneyContext.UserJourneyStage.GoToTutorial;
            }
        }

        /// <summary>
        /// The collection panel comes back only once the journey is Over; the top bar and
        /// music/camera spring always return.
        /// </summary>
        private void OnChallengeListHide()
        {
            if (UserJourneyContext.CurrentStage == UserJourneyContext.UserJourneyStage.Over)
            { // Show the collections tab because the entire chain is done
                Owner.m_collectionPanel.Show();
            }
            Owner.m_topBarSpring.Show();
            Owner.m_musicAndCameraSpring.Show();
        }

        /// <summary>
        /// Dragging the list retracts the other panels and turns off camera input; DragUp turns the
        /// input back on.
        /// </summary>
        private void OnChallengeListDrag()
        {
            Owner.m_topBarSpring.Hide();
            Owner.m_musicAndCameraSpring.Hide();
            Owner.m_collectionPanel.Hide();
            Owner.ToggleCameraRotateInput(false);
        }

        private void OnChallengeListDragRelease()
        {
            Owner.ToggleCameraRotateInput(true);
        }

        private void OnSettingsShow()
        {
            ChangeState(s_stateOptionsView);
        }

        private void OnStoreShow()
        {
            ChangeState(s_stateStoreView);
        }

        /// <summary>
        /// Reached only through HandleMessage with "OnSnapshotViewShow".
        /// </summary>
        private void OnSnapshotViewShow()
        {
            ChangeState(s_stateSnapshotView);
        }

        private void OnCollectionPanelOpen(UIPulloutPanel sender)
        {
            ChangeState(s_stateCollectionView);
        }

        private void OnCollectionPanelDragStart(UIPulloutTab sender)
        {
            Owner.m_topBarSpring.Hide();
            Owner.m_musicAndCameraSpring.Hide();
            Owner.m_challengeLisPullOut.Hide(true);
            Owner.ToggleCameraRotateInput(false);
        }

        /// <summary>
        /// The panels return only if the collection pullout ended the drag closed; if it ended open
        /// they stay hidden. Camera input is restored in both cases.
        /// </summary>
        private void OnCollectionPanelDragEnd(UIPulloutTab sender)
        {
            if (!Owner.m_collectionPanel.CurrentPullout.IsOpen)
            {
                Owner.m_topBarSpring.Show();
                Owner.m_musicAndCameraSpring.Show();
                Owner.m_challengeLisPullOut.Hide(false);
            }

            Owner.ToggleCameraRotateInput(true);
        }

        /// <summary>
        /// Returns true for every message, whether or not it was handled.
        /// </summary>
        public override bool HandleMessage(string msg, UnityEngine.Object data)
        {
            if (msg == "OnSnapshotViewShow")
            {
                OnSnapshotViewShow();
            }

            return true;
        }
        private void OnGoToStartingTeam()
        {
            Owner.m_challengeLisPullOut.Hide(false);
        }

        /// <summary>
        /// Runs once when the intro camera arrives. It shows the panels that fit the journey stage,
        /// enables the gyro-driven sky objects and sets the transition flag so Execute can react to
        /// stage changes.
        /// </summary>
        private void OnIntroCameraTransitionFinished(CameraController.Transition trans)
        {
            if (UserJourneyContext.CurrentStage != UserJourneyContext.UserJourneyStage.Over)
            {
                Owner.m_challengeLisPullOut.Hide(UserJourneyContext.CurrentStage == UserJourneyContext.UserJourneyStage.SelectTeam);
                Owner.m_collectionPanel.Hide();
            }
            else
            {
                Owner.m_challengeLisPullOut.Hide(false);
            }
            Owner.m_musicAndCameraSpring.Show();
            Owner.m_topBarSpring.Show();
            Owner.m_teamSelectSpring.Show();
            GyroRotate[] skylines = FindObjectsOfType(typeof(GyroRotate)) as GyroRotate[];
            foreach (GyroRotate sky in skylines)
            {
                sky.enabled = true;
            }

            Owner.m_viewSelector.Controllers[0].TransitionFinished -= OnIntroCameraTransitionFinished;
            m_finishedCameraTransition = true;
        }

        /// <summary>
        /// After the return-from-race camera arrives, the list and team select are shown and the
        /// state moves straight to the challenge view.
        /// </summary>
        private void OnReturnCameraTransitionFinished(CameraController.Transition trans)
        {
            Owner.m_challengeLisPullOut.Show();
            Owner.m_teamSelectSpring.Show();
            Owner.m_viewSelector.Controllers[0].TransitionFinished -= OnReturnCameraTransitionFinished;
            m_finishedCameraTransition = true;
            ChangeState(s_stateChallengeView);
        }
    }
    #endregion

    #region State_ChallengeView
    // The view when we are interacting with the list of challenges
    private class State_ChallengeView: State<MainMenuVisibilityController>
    {
        /// <summary>
        /// Camera input stays off for the whole state and the back key sees CHALLENGELIST; Exit
        /// turns input back on and restores MAINMENU.
        /// </summary>
        public override void Enter()
        {
            Owner.m_challengeLisPullOut.AboutToShow += OnChallengeListShow;
            Owner.m_challengeLisPullOut.AboutToHide += OnChallengeListHide;
            Owner.m_challengeLisPullOut.DragDown += OnChallengeListDrag;
            Owner.m_challengeScrollList.ChallengeSelected += OnChallengeSelected;
            Owner.m_topBarSpring.Hide();
            Owner.m_musicAndCameraSpring.Hide();
            Owner.m_collectionPanel.Hide();
            Owner.ToggleCameraRotateInput(false);
            //this is the dragging menu state
            Owner.m_IsmainMenuToChalange = false;
            //this is for backkey update
            BackKeyEnums.m_menuState = menuState.CHALLENGELIST;         
        }

        public override void Exit()
        {
            Owner.m_challengeLisPullOut.AboutToShow -= OnChallengeListShow;
            Owner.m_challengeLisPullOut.AboutToHide -= OnChallengeListHide;
            Owner.m_challengeLisPullOut.DragDown -= OnChallengeListDrag;
            Owner.m_challengeScrollList.ChallengeSelected -= OnChallengeSelected;
            Owner.ToggleCameraRotateInput(true);
            BackKeyEnums.m_menuState = menuState.MAINMENU;
        }

        private void OnChallengeListShow()
        {
            Owner.m_topBarSpring.Hide();
            Owner.m_musicAndCameraSpring.Hide();
            Owner.m_collectionPanel.Hide();
        }

        /// <summary>
        /// Returns to the car view, whose later-entry path shows the panels again.
        /// </summary>
        private void OnChallengeListHide()
        {
            ChangeState(s_stateCarView);
        }

        private void OnChallengeListDrag()
        {
            Owner.m_topBarSpring.Hide();
            Owner.m_musicAndCameraSpring.Hide();
            Owner.m_collectionPanel.Hide();
        }

        /// <summary>
        /// Hides every panel, locks the carousel and stops the menu music, but stays in this state.
        /// </summary>
        private void OnChallengeSelected(Challenge c)
        {
            Owner.m_challengeLisPullOut.Hide(true);
            Owner.m_topBarSpring.Hide();
            Owner.m_teamSelectSpring.Hide();
            Owner.m_teamCarousel.IgnoreInput = true;
            Owner.m_musicAndCameraSpring.Hide();
            Owner.m_collectionPanel.Hide();
            AudioManager.StopSound("FE_Music", Owner.gameObject);
        }
    }
    #endregion

    #region State_OptionsView
    // Stuff animates to the back, we only show the settings screen
    private class State_OptionsView: State<MainMenuVisibilityController>
    {
        /// <summary>
        /// Leaves only when the top bar raises AboutToHideSettings.
        /// </summary>
        public override void Enter()
        {
            Owner.m_topBar.AboutToHideSettings += OnSettingsHide;
            Owner.m_challengeLisPullOut.Hide(true);
            Owner.m_topBarSpring.Hide();
            Owner.m_teamSelectSpring.Hide();
            Owner.m_musicAndCameraSpring.Hide();
            Owner.m_collectionPanel.Hide();
            F1PlayhavenInterface.LaunchPlacement(F1PlayhavenInterface.F1Placement.OptionsMenu);
            BackKeyEnums.m_menuState = menuState.OPTIONS;
        }

        public override void Exit()
        {
            Owner.m_topBar.AboutToHideSettings -= OnSettingsHide;
            BackKeyEnums.m_menuState = menuState.MAINMENU;
        }

        private void OnSettingsHide()
        {
            ChangeState(s_stateCarView);
        }
    }
    #endregion

    #region State_StoreView
    // We can only see the store, nothing in the back ground
    private class State_StoreView: State<MainMenuVisibilityController>
    {
        /// <summary>
        /// Hooks no events and has no Exit; it leaves only through the "OnStoreHide" message, which
        /// also resets the back-key state.
        /// </summary>
        public override void Enter()
        {
            Owner.m_challengeLisPullOut.Hide(true);
            Owner.m_topBarSpring.Hide();
            Owner.m_teamSelectSpring.Hide();
            Owner.m_musicAndCameraSpring.Hide();
            Owner.m_collectionPanel.Hide();
            BackKeyEnums.m_menuState = menuState.STORE;
        }

        public override bool HandleMessage(string msg, UnityEngine.Object data)
        {
            if (msg == "OnStoreHide")
            {
                OnStoreHide();
            }

            return true;
        }

        private void OnStoreHide()
        {
            ChangeState(s_stateCarView);
            BackKeyEnums.m_menuState = menuState.MAINMENU;
        }
    }
    #endregion

    #region State_SnapshotView
    // Everything animates away until the snapshot is done
    private class State_SnapshotView: State<MainMenuVisibilityController>
    {
        /// <summary>
        /// Set once every checked panel is fully hidden, so code polling IsFlagSet can tell when
        /// the screen is ready for a snapshot.
        /// </summary>
        private const string c_hiddenFlag="SnapshotViewReady";
        private bool m_hidden;

        public override void Enter()
        {
            Owner.m_challengeLisPullOut.Hide(true);
            Owner.m_topBarSpring.Hide();
            Owner.m_teamSelectSpring.Hide();
            Owner.m_musicAndCameraSpring.Hide();
            Owner.m_collectionPanel.Hide();
            Owner.ClearFlag(c_hiddenFlag);
            m_hidden=false;
            BackKeyEnums.m_menuState = menuState.CAMERA;
        }

        /// <summary>
        /// Checks each frame until the challenge list and the three springs all report hidden, then
        /// sets the flag once.
        /// </summary>
        public override void Execute()
        {
            if (!m_hidden)
            {
                if (Owner.m_challengeLisPullOut.IsHidden &&
                    Owner.m_topBarSpring.State == SpringUIShowHide.SpringState.Hidden &&
                    Owner.m_teamSelectSpring.State == SpringUIShowHide.SpringState.Hidden &&
                    Owner.m_musicAndCameraSpring.State == SpringUIShowHide.SpringState.Hidden)
                {
                    m_hidden=true;
                    Owner.SetFlag(c_hiddenFlag);
                }
            }

            base.Execute();
        }

        public override bool HandleMessage(string msg, UnityEngine.Object data)
        {
            if (msg == "OnSnapshotFinished")
            {
                OnSnapshotFinished();
            }

            return true;
        }

        /// <summary>
        /// The flag is cleared before leaving so a later poll does not see a stale ready state.
        /// </summary>
        private void OnSnapshotFinished()
        {
            Owner.ClearFlag(c_hiddenFlag);
            ChangeState(s_stateCarView);
            BackKeyEnums.m_menuState = menuState.MAINMENU;
        }
    }
    #endregion

    #region State_CollectionView
    // Everything animates away until collection's view is closed
    private class State_CollectionView: State<MainMenuVisibilityController>
    {
        /// <summary>
        /// The carousel is clipped while the collection is open. The state ends through
        /// DidCloseEvent or the "OnCollectionHide" message, and both go through OnCollectionHide,
        /// which unhooks the event and reopens the clipping.
        /// </summary>
        public override void Enter()
        {
            Owner.m_collectionPanel.TogglePanel.DidCloseEvent += OnCollectionHide;
            Owner.m_challengeLisPullOut.Hide(true);
            Owner.m_topBarSpring.Hide();
            Owner.m_musicAndCameraSpring.Hide();
            Owner.m_teamCarousel.CloseClipping();
            F1PlayhavenInterface.LaunchPlacement(F1PlayhavenInterface.F1Placement.CollectionMenu);
            BackKeyEnums.m_menuState = menuState.DRAG_TOP_PANEL;
        }

        public override bool HandleMessage(string msg, UnityEngine.Object data)
        {
            if (msg == "OnCollectionHide")
            {
                // Passes null because OnCollectionHide does not use its sender.
                OnCollectionHide(null);
            }

            return true;
        }

        public void OnCollectionHide(UIPulloutPanel sender)
        {
            Owner.m_collectionPanel.TogglePanel.DidCloseEvent -= OnCollectionHide;
            Owner.m_teamCarousel.OpenClipping();
            ChangeState(s_stateCarView);
            BackKeyEnums.m_menuState = menuState.MAINMENU;
        }
    }
    #endregion
}
