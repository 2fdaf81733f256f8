/*
 * Drives the end-of-challenge result screen. On state entry it caches the run's stars, reads the
 * local user's race result, fills the completed or failed labels and the per-mode result and
 * personal-best labels, and sets up the next and leaderboards buttons. When the panel spring
 * reports Shown, the first update either plays the star animation or, with no stars, goes straight
 * to the post-animation step. The star and idle callbacks stop each animation at the earned star
 * count, and a countdown in StateUpdate replays the idle animation. Leaderboard, share and sign-in
 * handlers go through the social and modal systems and the back-key globals.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

using Master.Operations;


public class ResultScreen : HSMStateBehaviour
{
    [SerializeField]
    private UIButton m_leaderboardsButton;
    [SerializeField]
    private PrefabResource m_modalDialogPrefab;
    /// <summary>
    /// Holds the sign-in dialog opened by ShowGPSPopUp, and is set back to null when that dialog's
    /// callback runs.
    /// </summary>
    IClientModalInstance GPSPopUp;

    [SerializeField]
    private Animation m_rootStarAnimation;
    [SerializeField]
    private Animation m_rootIdleAnimation;
    /// <summary>
    /// Seconds to wait after a star or idle animation ends before the idle animation plays again.
    /// </summary>
    [SerializeField]
    private float m_idleAnimationWaitTime = 2f;
    [SerializeField]
    private UILabelLocalised m_completedLabel;
    [SerializeField]
    private UILabelLocalised m_completedSubLabel;
    [SerializeField] private string m_completedSubID = "id_chal_completed_sub";
    [SerializeField] private string m_failedSubID = "id_chal_failed_sub";
    [SerializeField] private string m_completedID = "id_chal_completed";
    [SerializeField] private string m_failedID = "id_chal_failed";
    [SerializeField]    private string m_overtakesID = "id_overtakes";
    [SerializeField]    private string m_personalBestID = "id_personal_best";
    [SerializeField]
    private UILabel m_resultLabel;
    [SerializeField]
    private UILabel m_personalBestLabel;
    
    
    [SerializeField]
    private UIButton m_nextButton;
    [SerializeField]
    private SpringUIShowHide m_spring;
    [SerializeField]
    private SpringUIShowHide m_buttonsSpring;
    /// <summary>
    /// Lets StateUpdate run the start-of-screen animation step once per entry, and is reset in
    /// StateEnter.
    /// </summary>
    private bool m_firstUpdate = true;
    /// <summary>
    /// Countdown to the next idle play. It stays zero, meaning no idle is pending, until
    /// StarAnimationFinished or IdleAnimationFinished arms it.
    /// </summary>
    private float m_idleStartTimer = 0.0f;
    /// <summary>
    /// Star count copied from RaceContext on entry. Both the label choice and the Star*Played
    /// cut-offs branch on it.
    /// </summary>
    private int m_starsThisRun;

    private void StateEnter()
    {
        m_firstUpdate = true;
        m_idleStartTimer = 0.0f;
        m_starsThisRun = RaceContext.StarsThisRun;
        BackKeyEnums.m_menuState = menuState.RESULT_SCREEN;
        // Any star counts as completed, and zero stars selects the failed text IDs.
        if (m_starsThisRun > 0)
        {          
            m_completedLabel.TextID = m_completedID;
            m_completedSubLabel.TextID = m_completedSubID;
        }
        else
        {
            m_completedLabel.TextID = m_failedID;
            m_completedSubLabel.TextID = m_failedSubID;
        }

        // The cast expects the session's race state to be a SimpleRaceState, and results are
        // indexed by the local user's actor number.
        SimpleRaceState state = GameSession.RaceState as SimpleRaceState;
        RaceResult result = state.Results[GameSession.Users.LocalUser.ActorNumber];
        int personalBest = ChallengeContext.CurrentChallenge.BestGoal;

        // Qualification gets an empty personal-best label. Every other mode starts with the
        // localised prefix and a colon, and the LapTime, Position, Duel and Overtake cases below
        // append the best value in their own format.
        m_personalBestLabel.text = ChallengeContext.CurrentChallenge.GoalMode != ChallengeGoal.GoalModeType.Qualification ? Localiser.Instance.GetString(m_personalBestID) + ": " : string.Empty;

        // Example: in Overtake mode with 7 overtakes and a best goal of 5, the labels read "7
        // <overtakes>" and "<prefix>: 5 <overtakes>". LapTime and Qualification both show the
        // fastest lap, while Position and Duel show localised ordinals.
        switch (ChallengeContext.CurrentChallenge.GoalMode)
        {
            case ChallengeGoal.GoalModeType.LapTime:
                m_resultLabel.text = RaceHUD.FormatRaceTime(result.FastestLap);
                m_personalBestLabel.text += RaceHUD.FormatRaceTime(personalBest);
                break;
            case ChallengeGoal.GoalModeType.Qualification:
                m_resultLabel.text = RaceHUD.FormatRaceTime(result.FastestLap);
                break;
            case ChallengeGoal.GoalModeType.Position:
            case ChallengeGoal.GoalModeType.Duel:
                m_resultLabel.text = Localiser.Instance.GetString(RaceHUD.GetOrdinalID(result.FinishPosition));
                m_personalBestLabel.text += Localiser.Instance.GetString(RaceHUD.GetOrdinalID(personalBest));
                break;
            case ChallengeGoal.GoalModeType.Overtake:
                string overTakesID = Localiser.Instance.GetString(m_overtakesID);
                m_resultLabel.text = string.Format("{0} {1}", result.Overtakes, overTakesID);
                m_personalBestLabel.text += string.Format("{0} {1}", personalBest, overTakesID);
                break;
        }

        // Finishing the tutorial challenge marks the tutorial done and ends the user journey,
        // whatever the star count.
        if (ChallengeContext.CurrentChallenge.Mode == Challenge.ChallengeMode.Tutorial)
        {
            UserProfile.IsTutorialComplete = true;
            UserJourneyContext.CurrentStage = UserJourneyContext.UserJourneyStage.Over;
        }

        // The next button and its back-key mirror are active only when the current list has a
        // challenge after this one.
        Challenge nextChallenge = ChallengeContext.CurrentListOfChallenges.GetNextChallenge(ChallengeContext.CurrentChallenge);
        m_nextButton.isEnabled = nextChallenge != null;
        if (m_nextButton.isEnabled)
        {
            BackKeyEnums.m_resultScreenNextButton = ButtonState.ACTIVE;
        }else
        {
            BackKeyEnums.m_resultScreenNextButton = ButtonState.DEACTIVE;
        }

        // A null or empty leaderboard ID hides the button, and the null check allows the button
        // field to be left unassigned.
        bool showLeaderboards = !string.IsNullOrEmpty(ChallengeContext.CurrentChallenge.LeaderBoardID());
        if (m_leaderboardsButton != null) 
        {
            m_leaderboardsButton.gameObject.SetActive(showLeaderboards);
        }
    }

    void StateUpdate()
    {
        // Nothing happens until the panel spring is fully Shown, so the animations start only
        // after the slide-in ends.
        if (m_spring.State == SpringUIShowHide.SpringState.Shown)
        {
            // The first Shown update plays the star animation, whose callbacks later reach
            // StarAnimationFinished. With no stars, the buttons and auto-share are triggered at
            // once instead.
            if (m_firstUpdate)
            {
                if (m_starsThisRun > 0)
                {
                    m_rootStarAnimation.Play();
                }
                else
                {
                    PostAnimationAction();
                }

                m_firstUpdate = false;
            }

            // Example with the default 2 s wait and a 1.5 s clip: after the stars finish, the
            // timer counts down 2 s, plays the idle clip and reloads to 3.5 s.
            // IdleAnimationFinished puts it back to the wait time.
            if (m_idleStartTimer > 0.0f)
            {
                m_idleStartTimer -= Time.deltaTime;
                if (m_idleStartTimer <= 0.0f)
                {
                    m_rootIdleAnimation.Play();
                    m_idleStartTimer = m_idleAnimationWaitTime + m_rootIdleAnimation.clip.length;
                }
            }
        }
    }

    private void OnShareButtonClicked()
    {
        // Sharing is skipped when no social manager instance exists. The back-key menu state is
        // set to PAUSE_SOCIAL before the share call.
        if (MonoSingleton<Elvevik.Social.SocialManager>.Instance != null) 
        {
            BackKeyEnums.m_menuState = menuState.PAUSE_SOCIAL;

            MonoSingleton<Elvevik.Social.SocialManager>.Instance.Share("ID_END_OF_CHALLENGE", null, new SocialShareEvent
                {
                    Source = "ResultScreen",
                    CurrentApplicationState = ApplicationEventsListener.CurrentSessionState
                });
        }
    }

    /// <summary>
    /// Opens the sign-in information dialog with OnSuccessCallback as its callback and keeps the
    /// instance in GPSPopUp.
    /// </summary>
    void ShowGPSPopUp()
    {
        MessageBox.MessageBoxData messageBoxData = new MessageBox.MessageBoxData
        {
            Title = "id_gps_title",
            Body = "id_googleplayservices_info",
        };
        GPSPopUp = ModalSystem.ShowModalDialog(m_modalDialogPrefab, ModalSystem.ModalPriority.MessageBox, messageBoxData, OnSuccessCallback);
    }

    void OnSuccessCallback(IClientModalInstance instance)
    {
        GPSPopUp = null;
        // Authentication is skipped when the back key was pressed. The flag is cleared either way,
        // so it does not carry over to the next dialog.
        if (!BackKeyEnums.m_BackKeyPress)
        {
            if (UnityEngine.Debug.isDebugBuild) { Debug.Log("OnSuccessCallback" ); }
            PlayGameServices.authenticate();
        }
        BackKeyEnums.m_BackKeyPress = false;
    }

    private void OnLeaderboardsClicked()
    {
        // Signed-out users get the sign-in dialog instead. Signed-in users see today's scores for
        // the challenge's leaderboard, mapped to its Google ID.
        if(!PlayGameServices.isSignedIn())
        {
            ShowGPSPopUp();
        }
        else
        {
            PlayGameServices.setAchievementToastSettings(GPGToastPlacement.Top, 50);
            PlayGameServices.showLeaderboard(Quest.GetLeaderboardIdForGoogle(ChallengeContext.CurrentChallenge.LeaderBoardID()), GPGLeaderboardTimeScope.Today);
        }
    }

    private void OnGameCenterAuthenticated(bool success)
    {
        // Unsubscribes first, so this handler runs once per subscription whatever the outcome.
        UserProfile.OnGameCenterAuthenticated -= OnGameCenterAuthenticated;

        if (success)
        {
            UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform.ShowLeaderboardUI(ChallengeContext.CurrentChallenge.LeaderBoardID(), TimeScope.Today);
        }
        else
        {
            MessageBox.MessageBoxData messageBoxData = new MessageBox.MessageBoxData
            {
                Title = "id_gamecenter_error",
                Body = "id_gameplay_error_desc",
                Dismiss = "id_okay",
            };
            ModalSystem.ShowModalDialog(m_modalDialogPrefab, ModalSystem.ModalPriority.MessageBox, messageBoxData, null);
        }
    }

    /// <summary>
    /// The star callbacks end the star animation at the earned count. With 1 star Star1Played
    /// finishes it; with 2 stars only Star2Played does (2 &lt; 2 fails, 2 &lt; 3 holds);
    /// Star3Played always does.
    /// </summary>
    private void Star1Played()
    {
        if (m_starsThisRun < 2)
        {
            StarAnimationFinished();
        }
    }

    private void Star2Played()
    {
        if (m_starsThisRun < 3)
        {
            StarAnimationFinished();
        }
    }

    private void Star3Played()
    {
        StarAnimationFinished();
    }

    /// <summary>
    /// Stops the star animation, arms the idle countdown, then reveals the buttons and triggers
    /// auto-share.
    /// </summary>
    private void StarAnimationFinished()
    {
        m_rootStarAnimation.Stop();
        m_idleStartTimer = m_idleAnimationWaitTime;
        PostAnimationAction();
    }

    /// <summary>
    /// Shared end step for both the star and no-star paths. The buttons spring is optional.
    /// </summary>
    private void PostAnimationAction()
    {
        if (m_buttonsSpring != null)
        {
            m_buttonsSpring.Show();
        }
        AutoShareManager.TriggerAutoShare();
    }

    /// <summary>
    /// Applies the same star-count cut-off as the Star*Played callbacks, here to the idle
    /// animation.
    /// </summary>
    private void Star1IdlePlayed()
    {
        if (m_starsThisRun < 2)
        {
            IdleAnimationFinished();
        }
    }

    private void Star2IdlePlayed()
    {
        if (m_starsThisRun < 3)
        {
            IdleAnimationFinished();
        }
    }

    private void Star3IdlePlayed()
    {
        IdleAnimationFinished();
    }

    /// <summary>
    /// Stops the idle clip and restarts the wait, so StateUpdate plays it again after
    /// m_idleAnimationWaitTime.
    /// </summary>
    private void IdleAnimationFinished()
    {
        m_rootIdleAnimation.Stop();
        m_idleStartTimer = m_idleAnimationWaitTime;
    }
}
