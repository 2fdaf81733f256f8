/*
 * Drives the in-race heads-up display from the race state of a GhostRaceLogic found in the scene.
 * Each change of that state triggers a one-off reaction: setting the HUD up for the current
 * challenge on Loading, resetting it on ReadyToStart, showing it and starting control hints on
 * Racing, and fading hints out on Done. While racing or ready to start, every update refreshes the
 * lap counter, the progress text, the earned stars and the KERS bar. Setup fills m_targets and
 * picks the target label, and later updates read both. Control hints for the right- or left-handed
 * layout fade in, hang and fade out through a timed state machine advanced on each update.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Master.Operations;

/// <summary>
/// Show and Hide are implemented explicitly for IRaceHUDDataContext, so they can only be called
/// through that interface, not on a RaceHUD reference.
/// </summary>
public class RaceHUD : HSMStateBehaviour, IHSMStateDataContext, IRaceHUDDataContext
{
    [SerializeField] private UIPersonalBest           m_personalBestUI       = null;
    [SerializeField] private UITarget                 m_targetUI             = null;
    [SerializeField] private UICurrentProgress        m_progressUI           = null;
    [SerializeField] private UILapCount               m_lapCountUI           = null;
    [SerializeField] private UIChallengeInfo          m_infoUI               = null;
    [SerializeField] private UIKers                   m_kersUI               = null;
    [SerializeField] private UIControlHelpers         m_helpersUI            = null;
    /// <summary>
    /// Alternate helper set for left-handed players; only one of the two sets is active and
    /// referenced by m_currentHelpers at a time.
    /// </summary>
    [SerializeField] private UIControlHelpers         m_helpersUILeftHanded  = null;
    [SerializeField] private UILocalisedStrings       m_localisedStringsUI   = null;
    [SerializeField] private UIWarningHelpers         m_warningsUI           = null;
    /// <summary>
    /// Shown while the profile is left-handed and hidden otherwise, in StateEnter and
    /// HandleLeftHanded.
    /// </summary>
    [SerializeField] private SpringUIShowHide         m_leftHandedShiftSpring= null;
    [SerializeField] private SpringUIShowHide         m_showSpring           = null;
    [SerializeField] private GameObject               m_helpersRoot          = null;

	/// <summary>
	/// Progressed by OnPauseButtonPressed to move the state machine into the pause menu.
	/// </summary>
	[SerializeField] private HSMProgressEventHook     m_pauseProgressor      = null;

    /// <summary>
    /// Upper-cased localised lap prefix cached in StateLoaded; only the qualification branch of
    /// StateUpdate uses it.
    /// </summary>
    private string                      m_lapPrefixString                    = null;
    /// <summary>
    /// One display string per challenge goal, built in SetupHUDWithChallenge. Entry 0 goes into the
    /// target label. An entry stays null when there are fewer goal targets than goals, or when the
    /// duel ghost has no usable driver.
    /// </summary>
    private string[]                    m_targets                            = null;
    /// <summary>
    /// Stars saved for this challenge, copied in Reset and drawn on the personal-best panel.
    /// </summary>
    private int                         m_previousStars                      = 0;
    private int                         m_noOfRacers                         = 0;
    private bool						m_leftHanded						 = false;
    private GhostRaceLogic              m_raceLogic                          = null;

    /// <summary>
    /// The race state last reacted to. StateUpdate runs its transition block only when the data
    /// provider reports a different state.
    /// </summary>
    private ERaceStates                 m_lastRaceState                      = ERaceStates.Initialised;

    private CarControl                  m_carControls                        = null;
    /// <summary>
    /// Time.time of the last corner-warning change, used to hold a stronger warning for a minimum
    /// display time.
    /// </summary>
    private float                       m_warningDisplayTime                 = 0.0f;

    private UICornerWarningState        m_cornerWarningState                 = UICornerWarningState.None;

    /// <summary>
    /// Either m_helpersUI or m_helpersUILeftHanded. Every helper method goes through this
    /// reference, so SetCurrentHelpers must have run first, as StateEnter does.
    /// </summary>
    private UIControlHelpers            m_currentHelpers                     = null;
    private MiniMap						m_minimap							 = null;

    /// <summary>
    /// Assigned only when a goal mode is Duel during setup; the Duel branch of StateUpdate reads
    /// its RacePosition.
    /// </summary>
    private ClientRacer                 m_duelTargetRacer                    = null;

    /// <summary>
    /// Starts at a value no real lap reaches, so the first lap comparison in StateUpdate always
    /// differs and writes the lap label.
    /// </summary>
    private int                         m_lapCount                           = 100000;
    /// <summary>
    /// int.MaxValue stands for "no best recorded yet" and is shown as "--" or as a zero time.
    /// </summary>
    private int                         m_personalBest                       = int.MaxValue;

    void IRaceHUDDataContext.Show()
    {
        m_helpersRoot.SetActive(true);

        m_warningsUI.Root.SetActive(true);

        m_showSpring.Show();

        IsShowing = true;
    }

    void IRaceHUDDataContext.Hide()
    {
        m_helpersRoot.SetActive(false);

        m_warningsUI.Root.SetActive(false);

        m_showSpring.Hide();

        IsShowing = false;
    }

    private void StateLoaded()
    {
        m_lapPrefixString = Localiser.Instance.GetString(m_localisedStringsUI.LapPrefixStringID).ToUpper();
    }

    private void StateEnter()
    {
        m_raceLogic = FindObjectOfType(typeof(GhostRaceLogic)) as GhostRaceLogic;

        // Chooses the helper set for the current handedness before its root is activated; without
        // this m_currentHelpers would still be null.
        SetCurrentHelpers();
        m_currentHelpers.Root.SetActive(true);
        // The HUD counts as hidden until the race reaches Racing, which keeps the pause check in
        // StateUpdate inactive until then.
        IsShowing = false;
        if (m_leftHanded)
        {
        	m_leftHandedShiftSpring.Show();
        }

        // On lower performance settings the progress ticker drops its label effect to save
        // rendering cost.
        if (!ScaledPerformanceManager.CurrentSettings.EnableHUDTickerDropShadow)
        {
            m_progressUI.ProgressLabel.effectStyle = UILabel.Effect.None;
        }
    }

    private void SetupHUDWithChallenge() 
    {
        m_noOfRacers      = GetRacerCount();
        m_targets         = new string[ChallengeContext.CurrentChallenge.Goals.Count];

        // Show target type - QUALIFYING, RACE etc
        m_infoUI.ChallengeModeLabel.text    = Localiser.Instance.GetString(ChallengeContext.CurrentChallenge.ChallengeModeStringID).ToUpper();

        // KERS availability switches the bar and its disabled panel. It sets the KERS hint anchor
        // on both helper sets, so a later handedness switch keeps the same visibility.
        if ((ChallengeContext.CurrentChallenge.FeatureFlags & Challenge.ChallengeFeature.KERSEnabled) != 0)
        {
            m_kersUI.BarRoot.SetActive(true);
            m_kersUI.DisabledRoot.SetActive(false);
            
            // Enable KERS Helper
            m_helpersUI.KersAnchor.gameObject.SetActive(true);
            m_helpersUILeftHanded.KersAnchor.gameObject.SetActive(true);
        }
        else
        {
            m_kersUI.BarRoot.SetActive(false);
            m_kersUI.DisabledRoot.SetActive(true);
            
            // Disable KERS Helper
            m_helpersUI.KersAnchor.gameObject.SetActive(false);
            m_helpersUILeftHanded.KersAnchor.gameObject.SetActive(false);


            // With KERS off, the disabled panel repeats the challenge mode text in place of the
            // bar.
            m_kersUI.ChallengeTypeLabel.text = m_infoUI.ChallengeModeLabel.text;
        }

        // The loop is bounded by both the goal list and the instance's goal targets, so extra
        // goals are left without a string.
        for (int i = 0; i < m_targets.Length && i < ChallengeContext.CurrentChallengeInstance.GoalTargets.Count; ++i )
        {
            switch (ChallengeContext.CurrentChallenge.GoalMode)
            {
                case ChallengeGoal.GoalModeType.Position:
                    // Position targets become ordinal string IDs; a target of 3 gives "id_ord_3",
                    // which is then localised.
                    m_targets[i] = Localiser.Instance.GetString(GetOrdinalID(ChallengeContext.CurrentChallengeInstance.GoalTargets[i].GoalTarget));
                    break;
                case ChallengeGoal.GoalModeType.Overtake:
                    m_targets[i] = ChallengeContext.CurrentChallengeInstance.GoalTargets[i].GoalTarget.ToString();
                    break;
                case ChallengeGoal.GoalModeType.Qualification:
                case ChallengeGoal.GoalModeType.LapTime:
                    // Time targets are milliseconds; 83456 gives "01:23.45".
                    m_targets[i] = FormatRaceTime(ChallengeContext.CurrentChallengeInstance.GoalTargets[i].GoalTarget);
                    break;
                case ChallengeGoal.GoalModeType.Duel:
                    // We need to get the racer in the list for our opponent and then we can look up the associated ghost to populate
                    // the goal targets.
                    Challenge challenge = ChallengeContext.CurrentChallenge;
                    // Every loop pass performs the same duel lookup, keyed only by the challenge's
                    // GhostId. GhostMap translates that ghost into the key of its racer in
                    // ClientRacerMap.
                    Challenge.GhostInformation ghost = challenge.Ghosts[challenge.GhostId];
                    m_duelTargetRacer = m_raceLogic.DataProvider.ClientRacerMap[ChallengeContext.CurrentChallengeInstance.GhostMap[challenge.GhostId]];
                    // Only the opponent's driver name depends on this check; m_duelTargetRacer was
                    // already assigned above.
                    if ((ghost != null) && (ghost.Team != null) && (ghost.DriverID < ghost.Team.Drivers.Length))
                    {
                        LicensedTeamAsset.Driver driver = ghost.Team.Drivers[ghost.DriverID];
                        m_targets[i] = Localiser.Instance.GetString(driver.StringTableKey);
                    }
                    break;
                default:
                    DebugUtils.Assert("Invalid goal mode type: " + ChallengeContext.CurrentChallenge.GoalMode.ToString());
                    break;
            }
        }

        // Show opponent
        m_targetUI.ChaseTheAceRoot.SetActive(false);
        m_targetUI.DuelRoot.SetActive(false);
        m_targetUI.GrandPrixRoot.SetActive(false);
        m_targetUI.QualificationRoot.SetActive(false);
        m_targetUI.TimeTrialRoot.SetActive(false);
        m_targetUI.TutorialRoot.SetActive(false);
        switch (ChallengeContext.CurrentChallenge.Mode)
        {
            case Challenge.ChallengeMode.ChaseTheAce:
                m_targetUI.ChaseTheAceRoot.SetActive(true);
                m_targetUI.TargetLabel = m_targetUI.ChaseTheAcePosLabel;
                break;
            case Challenge.ChallengeMode.Duel:
                m_targetUI.DuelRoot.SetActive(true);
                m_targetUI.TargetLabel = m_targetUI.DuelOpponentLabel;
               break;
            case Challenge.ChallengeMode.GP:
                m_targetUI.GrandPrixRoot.SetActive(true);
                m_targetUI.TargetLabel = m_targetUI.GrandPrixPosLabel;
                break;
            case Challenge.ChallengeMode.Qualification:
                m_targetUI.QualificationRoot.SetActive(true);
                m_targetUI.TargetLabel = m_targetUI.QualificationTimeLabel;
                break;
            case Challenge.ChallengeMode.TimeTrial:
                m_targetUI.TimeTrialRoot.SetActive(true);
                m_targetUI.TargetLabel = m_targetUI.TimeTrialTimeLabel;
                break;
            case Challenge.ChallengeMode.Tutorial:
                // Tutorial sets no TargetLabel, so the label keeps any earlier assignment (null at
                // first), which is why the next check tests it.
                m_targetUI.TutorialRoot.SetActive(true);
                break;
        }

        if (m_targetUI.TargetLabel != null)
        {
            m_targetUI.TargetLabel.text = m_targets[0];
        }

        // Tutorials show no star row, and the overtake counter appears only in Overtake goal mode.
        m_progressUI.StarsRoot.SetActive(ChallengeContext.CurrentChallenge.Mode != Challenge.ChallengeMode.Tutorial);
        m_progressUI.OvertakeLabel.gameObject.SetActive(ChallengeContext.CurrentChallenge.GoalMode == ChallengeGoal.GoalModeType.Overtake);

        // Initialise helper def positions
        foreach (UIWidget widget in m_currentHelpers.HelperWidgets)
        {
            // Hint widgets start fully transparent until a Show*Helper call starts the fade-in.
            widget.alpha = 0.0f;
        }

        // Forced, because the racer count and m_targets shown on the panel were just rebuilt even
        // if the best value did not change.
        UpdatePersonalBest(true);
    }

    private void Reset()
    {
		m_previousStars = ChallengeContext.CurrentChallenge.SavedStars;

        UpdatePersonalBest(true);

        SetHelperState(UIControlHelpers.HelperState.Hidden);
    }

    private void StateUpdate()
    {
    	// Covers the case where GhostRaceLogic did not exist yet when the state was entered.
    	if (m_raceLogic == null)
    	{
            m_raceLogic = FindObjectOfType(typeof(GhostRaceLogic)) as GhostRaceLogic;
        }

        // Until race logic and a local racer exist, nothing below runs, including hint timing and
        // the pause check.
        if (m_raceLogic == null || m_raceLogic.DataProvider.LocalRacer == null)
        {
            return;
        }

		// Reset target ticker when starting or restarting a race
        if (m_raceLogic.DataProvider.RaceState != m_lastRaceState)
        {
            if (m_raceLogic.DataProvider.RaceState == ERaceStates.Racing)
            {
                IsShowing = true;
                m_showSpring.Show();
                
                          
                // Tutorials and challenges without KERS only get the steering hints; other
                // challenges also show the KERS hint.
                if ((ChallengeContext.CurrentChallenge.Mode == Challenge.ChallengeMode.Tutorial) ||
                    ((ChallengeContext.CurrentChallenge.FeatureFlags & Challenge.ChallengeFeature.KERSEnabled) == 0 ))
                {
                    ShowSteerHelper();
                }
                else
                {
                    ShowAllHelpers();
                }
            }
            else
            {
                m_showSpring.Hide();
                if (m_raceLogic.DataProvider.RaceState == ERaceStates.Done)
                {
                    // On finish, only hints that are visible or coming in fade out; Hidden and
                    // FadingOut states carry on as they are.
                    if ((m_currentHelpers.State == UIControlHelpers.HelperState.FadingIn) || 
                        (m_currentHelpers.State == UIControlHelpers.HelperState.Hanging))
                    {
                        SetHelperState(UIControlHelpers.HelperState.FadingOut);
                    }
                }
                else if (m_raceLogic.DataProvider.RaceState == ERaceStates.ReadyToStart)
                {
                	Reset();
                }
                else if (m_raceLogic.DataProvider.RaceState == ERaceStates.Loading)
                {
                    SetupHUDWithChallenge();
                }
            }
            
            // The minimap is searched for lazily on state changes and is visible only while
            // racing.
            if (m_minimap == null)
            {
                m_minimap = FindObjectOfType(typeof(MiniMap)) as MiniMap;
            }
            
            if (m_minimap != null)
            {
                m_minimap.Visible = (m_raceLogic.DataProvider.RaceState == ERaceStates.Racing);
            }

            m_lastRaceState = m_raceLogic.DataProvider.RaceState;
        }

        // Per-update refresh, limited to the states in which lap and progress data are meaningful.
        if (m_raceLogic.DataProvider.RaceState == ERaceStates.Racing ||
            m_raceLogic.DataProvider.RaceState == ERaceStates.ReadyToStart)
		{
		    if (m_lapCount != GameSession.LapData.CurrentLap)
		    {
		        m_lapCount = GameSession.LapData.CurrentLap;
		        // The displayed lap is clamped to between 1 and the lap count: before the first
		        // line crossing, lap 0 of 3 shows "1/3", and after the finish, lap 4 shows "3/3".
		        m_lapCountUI.LapCountLabel.text = StringExtensions.GarbageFreeStringBuilder.Format<int, int>("{0}/{1}", Mathf.Clamp(m_lapCount, 1, ChallengeContext.CurrentChallenge.LapCount), ChallengeContext.CurrentChallenge.LapCount);
		    }

			// Zero-based lap index; laps 0 and 1 both map to index 0.
			int lapArrayIndex = m_lapCount;
			if (lapArrayIndex > 0)
			{
				lapArrayIndex--;
			}
			
			List<ChallengeGoal> challengeTargets = ChallengeContext.CurrentChallengeInstance.GoalTargets;
			int starsForCurrentProgress = 0;
			int pulsingStarsForCurrentProgress = 0;
			int qualifyingTargetIndex = 0;

			switch (ChallengeContext.CurrentChallenge.GoalMode)
			{
				case ChallengeGoal.GoalModeType.Position:
					// Stars come from the first target the racer's position meets. With targets
					// [1,3,5], position 2 fails index 0 and meets index 1, giving 3 − 1 = 2 stars.
					for (int i = 0; i < challengeTargets.Count; i++)
					{
						if (m_raceLogic.DataProvider.LocalRacer.RacePosition <= challengeTargets[i].GoalTarget)
						{
							starsForCurrentProgress = challengeTargets.Count - i;
							break;
						}
					}
					
					pulsingStarsForCurrentProgress = starsForCurrentProgress;
					
					m_progressUI.ProgressLabel.text = string.Format("{0}/{1}", m_raceLogic.DataProvider.LocalRacer.RacePosition, m_noOfRacers);
					break;
				case ChallengeGoal.GoalModeType.Qualification:
					// Clamp the indexes so that at the last lap when it exceeds our total race times we don't go out of bounds.
					qualifyingTargetIndex = Mathf.Max((challengeTargets.Count - 1) - lapArrayIndex, 0);
					// One star per completed lap, plus one when the current lap time is still
					// within its target. On lap index 1 within target that gives 2 stars, and only
					// the newest star pulses.
					starsForCurrentProgress = (GameSession.LapData.CurrentLapTime.TotalMilliseconds <= challengeTargets[qualifyingTargetIndex].GoalTarget) ? lapArrayIndex + 1 : lapArrayIndex;
					pulsingStarsForCurrentProgress = 1;

					m_targetUI.TargetLabel.text = FormatRaceTime(ChallengeContext.CurrentChallengeInstance.GoalTargets[qualifyingTargetIndex].GoalTarget);
					m_targetUI.QualificationLapLabel.text = string.Format("{0} {1}", m_lapPrefixString, lapArrayIndex + 1);
					// Shows the time left against the target; once over, the negative difference
					// is clamped to 00:00.00 by FormatRaceTime.
					m_progressUI.ProgressLabel.text = FormatRaceTime((int)(challengeTargets[qualifyingTargetIndex].GoalTarget - GameSession.LapData.CurrentLapTime.TotalMilliseconds));
					break;
				case ChallengeGoal.GoalModeType.LapTime:
					// Get our timer up to the miliseconds since that's the best we can offer, but still we need to trim it round
					// after we explicitly round down our mili seconds otherwise the sub millisec float can cause seconds to drop during
					// rapid string formatting.
					int intLapTime = 0;
					// Takes the first target the current lap time still beats. With targets
					// [60000,70000,80000] and 65000 ms elapsed, index 1 gives 2 stars and 5000 ms
					// left, shown as "00:05.00". If no target is met, there are 0 stars and
					// 00:00.00 is shown.
					for (int i = 0; i < challengeTargets.Count; i++)
					{
						if ((int)GameSession.LapData.CurrentLapTime.TotalMilliseconds <= challengeTargets[i].GoalTarget)
						{
							starsForCurrentProgress = challengeTargets.Count - i;
							intLapTime = Mathf.Max((int)(challengeTargets[i].GoalTarget - GameSession.LapData.CurrentLapTime.TotalMilliseconds), 0);
							break;
						}
					}
					
					m_progressUI.ProgressLabel.text = FormatRaceTime(intLapTime);
					
					// Increments should be solidly marked so lovely and explicit here.
					pulsingStarsForCurrentProgress = starsForCurrentProgress;
					break;
				case ChallengeGoal.GoalModeType.Duel:
				    // Check to see if our own position is ahead or behind our target.
				    if (m_raceLogic.DataProvider.LocalRacer.RacePosition > m_duelTargetRacer.RacePosition)
				    {
				        // If behind, skip the top target and rate against the remaining time targets.
				        for (int i = 1; i < challengeTargets.Count; i++)
				        {
				            if ((int)GameSession.LapData.CurrentLapTime.TotalMilliseconds <= challengeTargets[i].GoalTarget)
				            {
				                starsForCurrentProgress = challengeTargets.Count - i;
				                break;
				            }
				        }
				    }
				    else
				    {
				        // if ahead, short circuit to the top target.
				        starsForCurrentProgress = 3;
				    }
 
					pulsingStarsForCurrentProgress = starsForCurrentProgress;
					
					m_progressUI.ProgressLabel.text = string.Format("{0}/{1}", m_raceLogic.DataProvider.LocalRacer.RacePosition, m_noOfRacers);
				    break;
				case ChallengeGoal.GoalModeType.Overtake:
					// Stars from the first target already reached. With targets [10,6,3] and 7
					// overtakes, index 1 gives 2 stars.
					for (int i = 0; i < challengeTargets.Count; i++)
					{
						if (m_raceLogic.DataProvider.LocalRacer.Overtakes >= challengeTargets[i].GoalTarget)
						{
							starsForCurrentProgress = challengeTargets.Count - i;
							break;
						}
					}
					
					pulsingStarsForCurrentProgress = starsForCurrentProgress;
					
 					// Pads the overtake count to two characters, so 7 shows as " 7".
 					m_progressUI.ProgressLabel.text = string.Format("{0,2}", m_raceLogic.DataProvider.LocalRacer.Overtakes);
					break;
			}

			// Stars should never be rolled up throughout the tutorial, so just reset them each frame
			if (ChallengeContext.CurrentChallenge.Mode == Challenge.ChallengeMode.Tutorial)
			{
				SetCurrentStarState(0, 0, m_progressUI.Stars);
			}
			else
			{
				SetCurrentStarState(starsForCurrentProgress, pulsingStarsForCurrentProgress, m_progressUI.Stars);
			}

			// The bar fill follows the local user's KERS amount, which is read as a proportion.
			m_kersUI.KERSSprite.fillAmount = GameSession.Users.LocalUser.KERSAmountProportional;
		}
        
		// Check if left hand mode has been switched.
		HandleLeftHanded(true);

        HandleHelpers();

        // Pause game
        if (BackKeyEnums.m_activeBackKey && IsShowing && m_showSpring.State == SpringUIShowHide.SpringState.Shown)
        {
            BackKeyEnums.m_activeBackKey = false;
            OnPauseButtonPressed();
        }
    }

	private void HandleLeftHanded(bool showOnChange)
	{
	    // m_leftHanded caches the profile setting. SetCurrentHelpers updates it, so each change is
	    // handled on only one update.
	    if (m_leftHanded != UserProfile.IsLeftHanded)
        {
        	SetCurrentHelpers();

        	if (m_leftHanded)
        	{
				m_leftHandedShiftSpring.Show();
			}
			else
			{
				m_leftHandedShiftSpring.Hide();
			}
			
			// Exactly one helper root is active, matching the newly selected set.
			m_helpersUI.Root.SetActive(!m_leftHanded);
			m_helpersUILeftHanded.Root.SetActive(m_leftHanded);
			
			if (showOnChange)
			{
				// Reset hides the new set and zeroes its timer. The state is then set to FadingIn
				// directly, so the new hints fade in from fully transparent.
				Reset();
				m_currentHelpers.State = UIControlHelpers.HelperState.FadingIn;
			}
		}
	}

    #region Set Current Handed State

    private void SetCurrentHelpers()
    {
    	// The cached handedness and the chosen helper set are updated together, so
    	// HandleLeftHanded's comparison and m_currentHelpers never disagree.
    	m_leftHanded = UserProfile.IsLeftHanded;
    	m_currentHelpers = m_leftHanded ? m_helpersUILeftHanded : m_helpersUI;
	}

    #endregion

    #region Cornering Warnings

	private void HandleCornerWarnings()
	{
	    UICornerWarningState newWarningState = UICornerWarningState.None;

	    bool showWarnings = false;
        if (GameSession.RaceState.State == ERaceStates.Racing)
	    {
            if (m_carControls == null)
            {
                // CarControl is cached after the first successful lookup and looked up again while
                // it is still null.
                m_carControls = GameSession.Users.LocalUser.CarPointer.GetComponent<CarControl>();
            }
            if (m_carControls != null)
            {
                showWarnings = true;
                newWarningState = (m_carControls.ForceAssistBrake) ? UICornerWarningState.Red :
                                  ((m_carControls.ForceAssistCoast) ? UICornerWarningState.Yellow : UICornerWarningState.None);
            }
        }
	    
	    // Display minimum warning states.
        if (showWarnings && newWarningState < m_cornerWarningState && (Time.time - m_warningDisplayTime) < m_warningsUI.DisplayTimeMinimum)
        {
            newWarningState = m_cornerWarningState;
        }

	    // Objects are toggled and the display timer restarted only on an actual change, so the
	    // hold time counts from the last switch.
	    if (newWarningState != m_cornerWarningState)
	    {
            m_warningsUI.CornerWarningYellow.SetActive(newWarningState == UICornerWarningState.Yellow);
            m_warningsUI.CornerWarningRed.SetActive(newWarningState == UICornerWarningState.Red);

            m_warningDisplayTime = Time.time;
            m_cornerWarningState = newWarningState;
        }
	}

    #endregion

    #region Control Helper Timing

    private void HandleHelpers()
    {
        switch (m_currentHelpers.State)
        {
            case UIControlHelpers.HelperState.Hidden:
                foreach (UIWidget widget in m_currentHelpers.HelperWidgets)
                {
                    widget.alpha = 0.0f;
                }
                break;
            case UIControlHelpers.HelperState.FadingIn:
            {
                if (m_currentHelpers.Timer < m_currentHelpers.FadeInTime)
                {
                    m_currentHelpers.Timer += Time.deltaTime;
                    // Linear fade: with FadeInTime 0.5 and a timer of 0.25, alpha is 0.5.
                    float a = Mathf.Clamp01(m_currentHelpers.Timer / m_currentHelpers.FadeInTime);
                    foreach (UIWidget widget in m_currentHelpers.HelperWidgets)
                    {
                        widget.alpha = a;
                    }


                    if (m_currentHelpers.Timer >= m_currentHelpers.FadeInTime)
                    {
                        SetHelperState(UIControlHelpers.HelperState.Hanging);
                    }
                }
                break;
            }
            case UIControlHelpers.HelperState.Hanging:
            {
                if (m_currentHelpers.Timer < m_currentHelpers.HangTime)
                {
                    m_currentHelpers.Timer += Time.deltaTime;
                    // The state switch happens before the alpha loop, so the final hanging frame
                    // still draws at full alpha; FadingOut takes over on the next call.
                    if (m_currentHelpers.Timer >= m_currentHelpers.HangTime)
                    {
                        SetHelperState(UIControlHelpers.HelperState.FadingOut);
                    }

                    foreach (UIWidget widget in m_currentHelpers.HelperWidgets)
                    {
                        widget.alpha = 1.0f;
                    }
                }
                break;
            }
            case UIControlHelpers.HelperState.FadingOut:
            {
                if (m_currentHelpers.Timer < m_currentHelpers.FadeOutTime)
                {
                    m_currentHelpers.Timer += Time.deltaTime;
                    // Inverse ramp: with FadeOutTime 1.0 and a timer of 0.25, alpha is 0.75. The
                    // last step reaches 0 before switching to Hidden.
                    float a = 1.0f - Mathf.Clamp01(m_currentHelpers.Timer / m_currentHelpers.FadeOutTime);
                    foreach (UIWidget widget in m_currentHelpers.HelperWidgets)
                    {
                        widget.alpha = a;
                    }

                    if (m_currentHelpers.Timer >= m_currentHelpers.FadeOutTime)
                    {
                        SetHelperState(UIControlHelpers.HelperState.Hidden);
                    }
                }
                break;
            }
        }
    }

    private void SetHelperState(UIControlHelpers.HelperState state)
    {
        m_currentHelpers.State = state;
        m_currentHelpers.Timer = 0.0f;

        bool enable = (state == UIControlHelpers.HelperState.Hanging);

        foreach (Animation animation in m_currentHelpers.HelperAnimations)
        {
            animation.enabled = enable;
        }
        foreach (UIWidgetAnimateColor animation in m_currentHelpers.HelperColorAnimations)
        {
            animation.enabled = enable;
        }
    }

    public void ShowAllHelpers()
    {
        m_currentHelpers.KersAnchor.gameObject.SetActive(true);
        m_currentHelpers.SteeringCntlAnchor.gameObject.SetActive(true);
        m_currentHelpers.SteeringLabelAnchor.gameObject.SetActive(true);
        SetHelperState(UIControlHelpers.HelperState.FadingIn);
    }

    public void ShowKERSHelper()
    {
        m_currentHelpers.KersAnchor.gameObject.SetActive(true);
        m_currentHelpers.SteeringCntlAnchor.gameObject.SetActive(false);
        m_currentHelpers.SteeringLabelAnchor.gameObject.SetActive(false);
        
        SetHelperState(UIControlHelpers.HelperState.FadingIn);
    }

    public void ShowSteerHelper()
    {
        m_currentHelpers.KersAnchor.gameObject.SetActive(false);
        m_currentHelpers.SteeringCntlAnchor.gameObject.SetActive(true);
        m_currentHelpers.SteeringLabelAnchor.gameObject.SetActive(true);

        SetHelperState(UIControlHelpers.HelperState.FadingIn);
    }

    public void HideHUD()
    {
        m_currentHelpers.KersAnchor.gameObject.SetActive(false);
        m_currentHelpers.SteeringCntlAnchor.gameObject.SetActive(false);
        m_currentHelpers.SteeringLabelAnchor.gameObject.SetActive(false);

        m_showSpring.Hide();

         if(m_minimap != null)
         {
             m_minimap.Visible = false;
         }
    }

    #endregion

    #region Star helpers
    private void UpdatePersonalBest()
    {
        UpdatePersonalBest(false);
    }
    private void UpdatePersonalBest(bool force)
    {
        // if we have a notification that the best time has changed, then update our UI.
        if (m_personalBest != ChallengeContext.CurrentChallenge.BestGoal || force)
        {
            m_personalBest = ChallengeContext.CurrentChallenge.BestGoal;

            // Update Personal best UI.
            switch (ChallengeContext.CurrentChallenge.GoalMode)
            {
                case ChallengeGoal.GoalModeType.Position:
                case ChallengeGoal.GoalModeType.Duel:
                    // Position and Duel show the best placing out of the racer count, for example
                    // "2" next to "8".
                    m_personalBestUI.BestLabel.text = m_personalBest == int.MaxValue ? "--" : m_personalBest.ToString();
                    m_personalBestUI.RacerCountRoot.SetActive(true);
                    m_personalBestUI.RacerCountLabel.text = m_noOfRacers.ToString();
                    break;
                case ChallengeGoal.GoalModeType.Qualification:
                    m_personalBestUI.BestLabel.text = String.Empty;
                    m_personalBestUI.RacerCountRoot.SetActive(false);
                    break;
                case ChallengeGoal.GoalModeType.LapTime:
                    // LapTime shows a zero time when no best is recorded, instead of "--".
                    m_personalBestUI.BestLabel.text = FormatRaceTime(m_personalBest == int.MaxValue ? 0 : m_personalBest);
                    m_personalBestUI.RacerCountRoot.SetActive(false);
                    break;
                case ChallengeGoal.GoalModeType.Overtake:
                    m_personalBestUI.BestLabel.text = m_personalBest == int.MaxValue ? "--" : m_personalBest.ToString();
                    m_personalBestUI.RacerCountRoot.SetActive(false);
                    m_personalBestUI.RacerCountLabel.text = m_targets != null && m_targets.Length > 0 ? m_targets[0].ToString() : String.Empty;
                    break;
            }

            // The table is repositioned after its content and visibility change, so the layout
            // matches the new labels.
            m_personalBestUI.LayoutTable.Reposition();

            SetPreviousStarState(m_previousStars, m_personalBestUI.Stars);
        }
    }

	/// <summary>
	/// Set true by Show and on entering Racing, and false by Hide and StateEnter. StateUpdate reads
	/// it to allow pausing.
	/// </summary>
	public bool IsShowing
    {
        get;
        private set;
    }

    private void SetCurrentStarState(int noOfActiveStars, int noOfPulsingStars, UIStar[] stars)
    {
        bool pulsingStarsEnabled = ScaledPerformanceManager.CurrentSettings.EnablePulsingHUDStars;
        for (int i = 0; i < stars.Length; ++i)
        {
            stars[i].OnSprite.enabled = (i < noOfActiveStars);
            if ((i + 1) > (noOfActiveStars - noOfPulsingStars))
            {
                stars[i].AlphaTween.enabled = pulsingStarsEnabled;
                if (!pulsingStarsEnabled)
                {
                    stars[i].OnSprite.alpha = 1.0f;
                }
            }
            else
            {
                stars[i].AlphaTween.enabled = false;
                stars[i].OnSprite.alpha = 1.0f;
            }
        }
    }

    private void SetPreviousStarState(int noOfActiveStars, UIStar[] stars)
    {
        for (int i = 0; i < stars.Length; ++i)
        {
            stars[i].OnSprite.enabled = (i < noOfActiveStars);
        }
    }

    #endregion
    
    #region helpers
    private int GetRacerCount()
    {
        // Counts every client racer. In a GhostRunoff start, one is dropped for the ghost-piloted
        // car, and the result never goes below zero.
        int racerCount = m_raceLogic.DataProvider.ClientRacers.Count;

        // remove the ghost piloting car if present
        if (ChallengeContext.CurrentChallenge.StartType == Challenge.StartTypeDefinition.GhostRunoff)
        {
            racerCount = Mathf.Max(0, racerCount - 1);
        }

        return racerCount;
    }

    private void OnPauseButtonPressed()
    {
        // Pausing is ignored once the local user has completed the race. Otherwise the menu state
        // is set and the pause hook is progressed.
        if (GameSession.Users.LocalUser.State != EUserState.Completed)
        {
            BackKeyEnums.m_activeBackKey = false;
            BackKeyEnums.m_menuState = menuState.PAUSE_MENU;
            m_pauseProgressor.Progress(m_pauseProgressor.gameObject, null);
        }
    }

    #endregion

    [Serializable]
    private class UIStar
    {
        [SerializeField] public UISprite     OnSprite        = null;
        [SerializeField] public UISprite     OffSprite       = null;
        [SerializeField] public TweenAlpha   AlphaTween      = null;
    }

    [Serializable]
    private class UIPersonalBest
    {
        [SerializeField] public UILabel           BestLabel       = null;
        [SerializeField] public GameObject        RacerCountRoot  = null;
        [SerializeField] public UITable           LayoutTable     = null;
        [SerializeField] public UILabel           RacerCountLabel = null;
        [SerializeField] public UIStar[]          Stars           = null;
    }

    [Serializable]
    private class UITarget
    {
        [SerializeField] public GameObject      ChaseTheAceRoot         = null;
        [SerializeField] public UILabel         ChaseTheAcePosLabel     = null;
        
        [SerializeField] public GameObject      DuelRoot                = null;
        [SerializeField] public UILabel         DuelOpponentLabel       = null;

        [SerializeField] public GameObject      GrandPrixRoot           = null;
        [SerializeField] public UILabel         GrandPrixPosLabel       = null;

        [SerializeField] public GameObject      QualificationRoot       = null;
        [SerializeField] public UILabel         QualificationLapLabel   = null;
        [SerializeField] public UILabel         QualificationTimeLabel  = null;

        [SerializeField] public GameObject      TimeTrialRoot           = null;
        [SerializeField] public UILabel         TimeTrialTimeLabel      = null;

        [SerializeField] public GameObject      TutorialRoot            = null;

        private UILabel                         m_targetLabel           = null;

        public UILabel TargetLabel
        {
            set { m_targetLabel = value; }
            get { return m_targetLabel; }
        }
    }

    [Serializable]
    private class UICurrentProgress
    {
        [SerializeField] public UILabel         ProgressLabel           = null;
        [SerializeField] public UIStar[]        Stars                   = null;
        [SerializeField] public GameObject      StarsRoot               = null;
        [SerializeField] public UILabel         OvertakeLabel           = null;
    }

    [Serializable]
    private class UILapCount
    {
        [SerializeField] public UILabel         LapCountLabel           = null;
    }

    [Serializable]
    private class UIChallengeInfo
    {
        [SerializeField] public UILabel         ChallengeModeLabel      = null;
    }

    [Serializable]
    private class UIKers
    {
        [SerializeField] public UISprite        KERSSprite              = null;
        [SerializeField] public GameObject      BarRoot                 = null;
        [SerializeField] public GameObject      DisabledRoot            = null;
        [SerializeField] public UILabel         ChallengeTypeLabel      = null;
    }

    [Serializable]
    private class UIControlHelpers
    {
        /// <summary>
        /// The order of values matches the fade sequence driven by HandleHelpers: Hidden, FadingIn,
        /// Hanging, FadingOut, and back to Hidden.
        /// </summary>
        public enum HelperState
        {
            Hidden = 0,
            FadingIn,
            Hanging,
            FadingOut
        }

        [SerializeField] private float             m_hangTime              = 10.0f;
        [SerializeField] private float             m_fadeInTime            = 0.5f;
        [SerializeField] private float             m_fadeOutTime           = 1.0f;

        [SerializeField] public UIAnchor           KersAnchor              = null;
        [SerializeField] public UIAnchor           SteeringCntlAnchor      = null;
        [SerializeField] public UIAnchor           SteeringLabelAnchor     = null;
        [SerializeField] public UIWidget[]         HelperWidgets           = null;
        [SerializeField] public Animation[]        HelperAnimations        = null;
        [SerializeField] public UIWidgetAnimateColor[] HelperColorAnimations = null;

        public GameObject Root;

        private float           m_timer;
        private HelperState     m_state;

        public float HangTime               { get { return m_hangTime;       } }
        public float FadeInTime             { get { return m_fadeInTime;     } }
        public float FadeOutTime            { get { return m_fadeOutTime;    } }

        public HelperState State            { set { m_state = value; }
                                              get { return m_state;  } }

        public float            Timer       { set { m_timer = value; }
                                              get { return m_timer;  } }
    }

    [Serializable]
    private class UIWarningHelpers
    {
        public GameObject Root;

        public GameObject CornerWarningYellow;
        public GameObject CornerWarningRed;

        /// <summary>
        /// Seconds a stronger corner warning must stay up before a weaker one may replace it.
        /// </summary>
        public float      DisplayTimeMinimum = 1.0f;
    }

    /// <summary>
    /// The numeric order matters: HandleCornerWarnings treats a lower value as a weaker warning
    /// when deciding whether to hold the current one.
    /// </summary>
    private enum UICornerWarningState
    {
        None    = 0,
        Yellow,
        Red
    }

    [Serializable]
    private class UILocalisedStrings
    {
        [SerializeField] public string LapPrefixStringID = "id_lap";
    }

    #region Display methods
    
    public static string GetOrdinalID(int num)
    {
        return "id_ord_" + num;
    }

    public static string FormatRaceTime(float milliseconds)
    {
        if (milliseconds < 0.0f)
        {
            milliseconds = 0.0f;
        }

        int minutes = (int)milliseconds / 60000;
        int seconds = (int)(milliseconds / 1000.0f) % 60;
        int csec    = (int)(milliseconds % 1000.0f) / 10;

        return StringExtensions.GarbageFreeStringBuilder.Format<int, int, int>("{0:00}:{1:00}.{2:00}", minutes, seconds, csec);
    }

    public static void PopulateLapTarget(UILabel uiLabel, ChallengeGoal challengeGoal)
    {
        // Position is displayed as a number, otherwise it is time.
        if (ChallengeContext.CurrentChallenge.GoalMode == ChallengeGoal.GoalModeType.Position)
        {
            uiLabel.text = challengeGoal.GoalTarget.ToString();
        }
        else
        {
            uiLabel.text = FormatRaceTime(challengeGoal.GoalTarget);
        }
    }

    #endregion
}
