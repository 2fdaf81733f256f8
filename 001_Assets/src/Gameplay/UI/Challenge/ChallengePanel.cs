// Meant for XGE's static library hack, to dissmiss a warning
#pragma warning disable 169

using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;

/// <summary>
/// The Challenge Panel is the UI that holds all of the challenge details.  Started
/// life as the challenges calendar day UI.
/// </summary>
public class ChallengePanel : MonoBehaviour
{
    #region Ingame objects and components
    //=========================================================================

    /// <summary>
    /// Add to this class to make it easier to add star counts
    /// </summary>
    [System.Serializable]
    class Star
    {
        /// <summary>
        /// Paired with OffRoot below; PopulateStars always shows exactly one of the two for each
        /// star slot.
        /// </summary>
        [SerializeField]
        public GameObject OnRoot;

        [SerializeField]
        public GameObject OffRoot;
    }

    /// <summary>
    /// Header widgets filled by PopulateDetails; depending on the challenge mode, either
    /// ChallengeDateLabel or PersonalBestRoot is shown.
    /// </summary>
    [System.Serializable]
    class ChallengeDetailsUI
    {
        [SerializeField]
        public UILabel ChallengeTitleLabel;

        [SerializeField]
        public GameObject PersonalBestRoot;

        [SerializeField]
        public UILabel PersonalBestLabel;

        [SerializeField]
        public UILabel ChallengeDateLabel;

        [SerializeField]
        public UISprite NationalityFlagSprite;

        [SerializeField]
        public UILabel TrackNameLabel;

        [SerializeField]
        public UISprite TrackSprite;
    }

    /// <summary>
    /// Driver1 always shows the player team's driver. Driver2 is used only for Duel and
    /// ChaseTheAce, TheClockRoot for TimeTrial and Qualification, and TheGridRoot for GP.
    /// </summary>
    [System.Serializable]
    class OpponentUI
    {
        [System.Serializable]
        public class Driver
        {
            [SerializeField]
            public GameObject Root;

            [SerializeField]
            public UILabel NameLabel;

            [SerializeField]
            public UISprite PortraitSprite;

            [SerializeField]
            public UISprite NationalitySprite;
        }

        [SerializeField]
        public Driver Driver1;

        [SerializeField]
        public Driver Driver2;

        [SerializeField]
        public GameObject TheClockRoot;

        [SerializeField]
        public GameObject TheGridRoot;
    }

    /// <summary>
    /// CollisionLabelOn and CollisionLabelOff are shown alternately, chosen from the
    /// GhostCollisionEnabled bit in the challenge's FeatureFlags.
    /// </summary>
    [System.Serializable]
    class FeatureIcons
    {
        [System.Serializable]
        public class NumberOfLaps
        {
            [SerializeField]
            public GameObject Root;

            [SerializeField]
            public UILabel NumberLabel;
        }

        [SerializeField]
        public UILabel CollisionLabelOn;

        [SerializeField]
        public UILabel CollisionLabelOff;

        [SerializeField]
        public NumberOfLaps LapCount;
    }
   
    /// <summary>
    /// Passed as a whole to ChallengeUIUtilities.PopulateTargets, which fills these per-mode target
    /// groups from the challenge.
    /// </summary>
    [System.Serializable]
    public class TargetsUI
    {
        [System.Serializable]
        public class TimeTrialTarget
        {
            [SerializeField]
            public GameObject Root;

            [SerializeField]
            public UILabel TimeTargetLabel;
        }

        [System.Serializable]
        public class GPPositionTarget
        {
            [SerializeField]
            public GameObject Root;

            [SerializeField]
            public UILabel PositionLabel;
        }

        [System.Serializable]
        public class DuelTarget
        {
            [SerializeField]
            public GameObject Root;

            [SerializeField]
            public UILabel TargetDriverLabel;
        }

        [System.Serializable]
        public class ChaseTheAceTarget
        {
            [SerializeField]
            public GameObject Root;

            [SerializeField]
            public UILabel DriverPositionLabel;
        }

        [System.Serializable]
        public class QualifyingTarget
        {
            [SerializeField]
            public GameObject Root;

            [SerializeField]
            public UILabel Lap1TargetLabel;

            [SerializeField]
            public UILabel Lap2TargetLabel;

            [SerializeField]
            public UILabel Lap3TargetLabel;
        }

        [SerializeField]
        public TimeTrialTarget TimeTrial;

        [SerializeField]
        public GPPositionTarget GrandPrix;

        [SerializeField]
        public DuelTarget Duel;

        [SerializeField]
        public ChaseTheAceTarget ChaseTheAce;

        [SerializeField]
        public QualifyingTarget Qualification;
    }

    /// <summary>
    /// Filled only for non-tutorial challenges; HistoricRoot or NonHistoricRoot is chosen by
    /// whether the challenge has an EventDate.
    /// </summary>
    [System.Serializable]
    class InfoPanel
    {
        [SerializeField]
        public UILabel TrackNameLabel;

        [SerializeField]
        public UILabel EventDateLabel;

        [SerializeField]
        public UILabel ContendersLabel;

        [SerializeField]
        public UILabel EventDescLabel;

        [SerializeField]
        public GameObject NonHistoricRoot;

        [SerializeField]
        public GameObject HistoricRoot;
    }

    /// <summary>
    /// Root is toggled from the isUnlocked flag given to Populate. StarsToGoLabel is rewritten on
    /// every Populate even when Root ends up hidden.
    /// </summary>
    [System.Serializable]
    class LockedUI
    {
        [SerializeField]
        public GameObject Root;

        [SerializeField]
        public UILabel StarsToGoLabel;
    }

    /// <summary>
    /// Its clips open and close the info panel; SetPanelAnimationState drives them through speed
    /// and normalizedTime. If this is left unassigned, the info toggle changes m_showInfoPanel but
    /// nothing moves.
    /// </summary>
    [SerializeField]
    private UnityEngine.Animation m_infoPanelAnimation;

    /// <summary>
    /// This is for the google play game service ladder
    /// </summary>
    [SerializeField]
    GameObject m_gameCenterBtnRoot;

    /// <summary>
    /// GooglePlayServices Prefab to initialize a popup
    /// </summary>
    [SerializeField]
    private PrefabResource m_modalDialogPrefab;

    /// <summary>
    /// Handle of the sign-in popup opened by ShowGPSPopUp; OnSuccessCallback sets it back to null
    /// when the dialog completes.
    /// </summary>
    private IClientModalInstance GPSPopUp;

    [SerializeField]
    private GameObject m_newRoot;

    /// <summary>
    /// Whether the info panel should be open. It starts false, so Start snaps the panel closed, and
    /// OnInfoPanelButtonPressed flips it.
    /// </summary>
    private bool m_showInfoPanel = false;

    [SerializeField]
    private GameObject m_completedRoot;

    [SerializeField]
    private UISprite[] m_primaryColorSprites;

    [SerializeField]
    private UISprite[] m_secondaryColorSprites;

    [SerializeField]
    private UISprite[] m_thirdColorSprites;

    [SerializeField]
    private Star[] m_stars;

    [SerializeField]
    private ChallengeDetailsUI m_details;

    [SerializeField]
    private OpponentUI m_opponentDetails;

    [SerializeField]
    private FeatureIcons m_featureIcons;

    [SerializeField]
    private TargetsUI m_targets;

    [SerializeField]
    private InfoPanel m_infoPanel;

    [SerializeField]
    private LockedUI m_locked;

    [SerializeField]
    private UIButtonMessage m_goToChallengeBtn;

    private bool m_isLocked;

    private Challenge m_challenge;

    /// <summary>
    /// Assigned in Start from the first child transform, so it is null until Start has run.
    /// </summary>
    public GameObject ChildToDisable { get; private set; }

    
    //=========================================================================

    #endregion // Ingame objects and components

    #region Public interface
    //=========================================================================


    const string c_requiredStarsString = "id_stars_required";

    public Challenge AttachedChallenge
    {
        // Null until Populate has been called.
        get { return m_challenge; }
    }

    public bool IsLocked
    {
        // False until Populate runs; afterwards it is the inverse of the isUnlocked argument.
        get { return m_isLocked; }
    }

	public UIButtonMessage GoToChallengeMessage
	{
		get { return m_goToChallengeBtn; }
	}

    //=========================================================================
    #endregion // Public interface

    #region Messages
    //=========================================================================
    
    void Start ()
    {
        // Instant mode freezes each clip at its start pose, so the panel appears closed with no
        // visible animation.
        SetPanelAnimationState(m_showInfoPanel, true);

        // GetChild(0) requires this object to have at least one child when Start runs.
        ChildToDisable = this.transform.GetChild(0).gameObject;
    }

    //=========================================================================
    #endregion // Messages

    #region Private methods
    //=========================================================================

    public void Populate(Challenge c, bool isUnlocked, int unlockedGlobalStars)
    {
        // Stars and header details are filled for every mode, Tutorial included.
        PopulateStars(c);
        PopulateDetails(c);

        // Tutorial challenges skip the opponent, feature-icon and info-panel roots, so those
        // widgets keep whatever state they were last given.
        if(c.Mode != Challenge.ChallengeMode.Tutorial)
        {
            PopulateOpponentDetails(c);
            PopulateFeatureIcons(c);

            bool hasEventDate = !string.IsNullOrEmpty(c.EventDate);
            m_infoPanel.HistoricRoot.SetActive(hasEventDate);
            m_infoPanel.NonHistoricRoot.SetActive(!hasEventDate);
        }

        PopulateTargets(c);

        if (m_gameCenterBtnRoot != null)
        {
            // The leaderboard button appears only when the HasLeaderBoard bit is set in
            // FeatureFlags.
            m_gameCenterBtnRoot.SetActive((c.FeatureFlags & Challenge.ChallengeFeature.HasLeaderBoard) != 0);
        }

        if(m_newRoot != null)
        {
            // The "new" badge needs both an unplayed challenge and an unlocked one.
            m_newRoot.SetActive(!c.HasBeenPlayed && isUnlocked);
        }
        
        // Counts as completed only at exactly three saved stars on an unlocked challenge.
        m_completedRoot.SetActive(c.SavedStars == 3 && isUnlocked);

        m_isLocked = !isUnlocked;

        m_locked.Root.SetActive(m_isLocked);
        
        // The localised string receives the remaining count. For example, a requirement of 30 with
        // 22 unlocked stars passes 8. The value can reach zero or go negative once enough stars
        // are unlocked.
        m_locked.StarsToGoLabel.text = Localiser.Instance.GetString(c_requiredStarsString, c.GlobalStarsRequirement - unlockedGlobalStars);

        // Team colours are applied only below three stars. A three-star panel keeps whatever
        // colours its sprites already had.
        if (c.SavedStars < 3)
        {
            foreach (UISprite primaryColorSprite in m_primaryColorSprites)
            {
                primaryColorSprite.color = c.PlayerTeam.PrimaryColor;
            }

            foreach (UISprite secondaryColorSprite in m_secondaryColorSprites)
            {
                secondaryColorSprite.color = c.PlayerTeam.SecondaryColor;
            }

            foreach (UISprite thirdColourSprite in m_thirdColorSprites)
            {
                thirdColourSprite.color = c.PlayerTeam.ThirdColor;
            }
        }

        // Stored last; the leaderboard handlers read it through m_challenge, and AttachedChallenge
        // exposes it.
        m_challenge = c;
    }

    private void PopulateStars(Challenge c)
    {
        int savedStars = c.SavedStars;

        // With savedStars = 2 and three slots, slots 0 and 1 show OnRoot and slot 2 shows OffRoot.
        // Any value of 3 or more lights every slot.
        for (int i = 0; i < m_stars.Length; i++)
        {
            m_stars[i].OnRoot.SetActive(i < savedStars);
            m_stars[i].OffRoot.SetActive(i >= savedStars);
        }
    }

    private void PopulateDetails(Challenge c)
    {
        m_details.ChallengeTitleLabel.text = Localiser.Instance.GetString(c.ChallengeModeStringID);

        // Localised and upper-cased once, then reused for both the header and the info panel.
        string trackNameString = Localiser.Instance.GetString(c.TrackToLoad.Name).ToUpper();
        m_details.TrackNameLabel.text = trackNameString;

        // Computed for all modes but only written to labels for non-tutorial challenges.
        string eventDateString = ChallengeUIUtilities.GetLocalisedDateString(c);

        if(c.Mode != Challenge.ChallengeMode.Tutorial)
        {
            m_infoPanel.TrackNameLabel.text = trackNameString;
            m_infoPanel.EventDateLabel.text = eventDateString;

            // When a challenge asset has no EventDescID, this fixed English text is shown instead
            // of a localised string.
            if (string.IsNullOrEmpty(c.EventDescID))
            {
                m_infoPanel.EventDescLabel.text = "You need to set the EventDescID in this challenge asset for a description to appear like this!";
            }
            else
            {
                string eventDescriptionString = Localiser.Instance.GetString(c.EventDescID);
                // Swaps the literal phrase "Game Center" inside the localised description for
                // "Google Play Services" before display.
                eventDescriptionString = eventDescriptionString.Replace("Game Center", "Google Play Services");
                m_infoPanel.EventDescLabel.text = eventDescriptionString;
            }
        }

        m_details.NationalityFlagSprite.spriteName = c.TrackToLoad.NationalitySpriteName;
        // MakePixelPerfect resizes the widget to the newly assigned sprite's native size, so each
        // sprite swap is followed by it.
        m_details.NationalityFlagSprite.MakePixelPerfect();

        m_details.TrackSprite.spriteName = c.TrackToLoad.TrackSpriteName;
        m_details.TrackSprite.MakePixelPerfect();

        switch (c.Mode)
        {
            // Time trials show the personal best in place of the challenge date.
            case Challenge.ChallengeMode.TimeTrial:
                // Setting challenge date overides personal best
                if (c.Mode != Challenge.ChallengeMode.Tutorial)
                {
                    m_details.ChallengeDateLabel.gameObject.SetActive(false);
                }
                
                m_details.PersonalBestRoot.SetActive(true);
                // A BestGoal of int.MaxValue is treated as "no best yet" and displayed as a zero
                // race time.
                m_details.PersonalBestLabel.text = RaceHUD.FormatRaceTime(c.BestGoal == int.MaxValue ? 0.0f : c.BestGoal);
                break;

            // Every other mode, Tutorial included, hides the personal best. Only non-tutorial
            // modes get the date label turned on and filled.
            default:
                if (c.Mode != Challenge.ChallengeMode.Tutorial)
                {
                    m_details.ChallengeDateLabel.gameObject.SetActive(true);
                    m_details.ChallengeDateLabel.text = eventDateString;
                }

                m_details.PersonalBestRoot.SetActive(false);
                break;
        }
    }

    private void PopulateOpponentDetails(Challenge c)
    {
        // DriverID indexes the player team's Drivers array directly; an out-of-range value throws
        // here.
        LicensedTeamAsset.Driver driver = c.PlayerTeam.Drivers[c.DriverID];
        string driverNameString = Localiser.Instance.GetString(driver.StringTableKey);

        m_opponentDetails.Driver1.Root.SetActive(true);
        m_opponentDetails.Driver1.NameLabel.text = driverNameString;
        m_opponentDetails.Driver1.PortraitSprite.spriteName = driver.SpriteName;
        m_opponentDetails.Driver1.PortraitSprite.MakePixelPerfect();
        // The player driver's flag uses the "Driver" suffix on the nationality sprite name, while
        // the second driver below uses "Oponent".
        m_opponentDetails.Driver1.NationalitySprite.spriteName = driver.NationalitySpriteName + "Driver";

        switch (c.Mode)
        {
            // Single-driver modes against time show the clock icon, and the contenders text reads
            // as the driver against the localised "id_the_clock".
            case Challenge.ChallengeMode.TimeTrial:
            case Challenge.ChallengeMode.Qualification:
                m_opponentDetails.Driver2.Root.SetActive(false);

                m_opponentDetails.TheGridRoot.SetActive(false);
                m_opponentDetails.TheClockRoot.SetActive(true);

                m_infoPanel.ContendersLabel.text = driverNameString + ChallengeUIUtilities.VersusString + Localiser.Instance.GetString("id_the_clock");

                break;

            // GP shows the grid icon instead of a second driver.
            case Challenge.ChallengeMode.GP:
                m_opponentDetails.Driver2.Root.SetActive(false);

                m_opponentDetails.TheGridRoot.SetActive(true);
                m_opponentDetails.TheClockRoot.SetActive(false);

                m_infoPanel.ContendersLabel.text = driverNameString + ChallengeUIUtilities.VersusString + Localiser.Instance.GetString("id_the_grid");

                break;

            // Head-to-head modes fill Driver2 from the selected ghost's team rather than from the
            // player team.
            case Challenge.ChallengeMode.ChaseTheAce:
            case Challenge.ChallengeMode.Duel:
                {
                    m_opponentDetails.Driver2.Root.SetActive(true);

                    m_opponentDetails.TheGridRoot.SetActive(false);
                    m_opponentDetails.TheClockRoot.SetActive(false);

                    // Both the ghost index and the ghost's driver index are bounds-checked. If
                    // either check fails, Driver2's root is still shown, but its labels, sprites
                    // and ContendersLabel keep their previous contents.
                    if (c.GhostId < c.Ghosts.Count)
                    {
                        Challenge.GhostInformation ghostInformation = c.Ghosts[c.GhostId];

                        if (ghostInformation != null && ghostInformation.Team != null && ghostInformation.DriverID < ghostInformation.Team.Drivers.Length)
                        {
                            LicensedTeamAsset.Driver secondDriver = ghostInformation.Team.Drivers[ghostInformation.DriverID];
                            string secondDriverNameString = Localiser.Instance.GetString(secondDriver.StringTableKey);

                            m_opponentDetails.Driver2.NameLabel.text = secondDriverNameString;
                            m_infoPanel.ContendersLabel.text = driverNameString + ChallengeUIUtilities.VersusString + secondDriverNameString;
                            m_opponentDetails.Driver2.PortraitSprite.spriteName = secondDriver.SpriteName;
                            m_opponentDetails.Driver2.PortraitSprite.MakePixelPerfect();
                            m_opponentDetails.Driver2.NationalitySprite.spriteName = secondDriver.NationalitySpriteName + "Oponent";
                        }
                    }
                }
                break;
        }
    }

    private void PopulateFeatureIcons(Challenge c)
    {
        m_featureIcons.LapCount.Root.SetActive(true);
        // Lap count is always shown for non-tutorial challenges, with the number written as plain
        // integer text.
        m_featureIcons.LapCount.NumberLabel.text = c.LapCount.ToString();

        bool enableGhostCollisions = (c.FeatureFlags & Challenge.ChallengeFeature.GhostCollisionEnabled) != 0;

        m_featureIcons.CollisionLabelOn.gameObject.SetActive(enableGhostCollisions);
        m_featureIcons.CollisionLabelOff.gameObject.SetActive(!enableGhostCollisions);
    }

    private void PopulateTargets(Challenge c)
    {
        // All per-mode target widgets are filled by ChallengeUIUtilities, whatever the challenge
        // mode.
        ChallengeUIUtilities.PopulateTargets(c, m_targets);
    }


    /// <summary>
    /// Toggles the info panel
    /// </summary>
    public void OnInfoPanelButtonPressed(GameObject obj)
    {
        // Each press flips the state, and the animation plays forward to open or backward to
        // close.
        m_showInfoPanel = !m_showInfoPanel;

        SetPanelAnimationState(m_showInfoPanel, false);
    }

    private void ShowGPSPopUp()
    {
        var messageBoxData = new MessageBox.MessageBoxData()
        {
            Title = "id_gps_title",
            Body = "id_googleplayservices_info"
        };

        // Critical priority; when the dialog completes, OnSuccessCallback is invoked with its
        // instance.
        GPSPopUp = ModalSystem.ShowModalDialog(m_modalDialogPrefab, ModalSystem.ModalPriority.Critical, messageBoxData, OnSuccessCallback);
    }

    private void OnSuccessCallback(IClientModalInstance instance)
    {
        GPSPopUp = null;
        // If BackKeyEnums.m_BackKeyPress is set, authentication is skipped; the flag is cleared
        // afterwards in both cases.
        if (!BackKeyEnums.m_BackKeyPress)
        {
            if (UnityEngine.Debug.isDebugBuild)
            {
                Debug.Log("OnSuccessCallback");
            }
            PlayGameServices.authenticate();
        }
        BackKeyEnums.m_BackKeyPress = false;
    }

    /// <summary>
    /// This is for the google play game service ladder
    /// </summary>
    public void OnGameCenterButtonPressed(GameObject obj)
    {
        Debug.Log("OnGameCenterButtonPressed");
        // Not signed in: the info popup is shown first, and authentication starts from its
        // callback, so the leaderboard is not opened on this press.
        if (!PlayGameServices.isSignedIn())
        {
            ShowGPSPopUp();
        }
        else
        {
            // Sets achievement toast placement to the top with an offset of 50, then opens the
            // all-time leaderboard.
            PlayGameServices.setAchievementToastSettings(GPGToastPlacement.Top, 50); 
            // Relies on Populate having set m_challenge; its leaderboard ID is mapped through
            // Quest.GetLeaderboardIdForGoogle.
            PlayGameServices.showLeaderboard(Quest.GetLeaderboardIdForGoogle(m_challenge.LeaderBoardID()), GPGLeaderboardTimeScope.AllTime);
        }
    }

    /// <summary>
    /// GameCenter Callback. Only called first time user eithers plays
    /// game center or taps a button on the calendar to view ladder.
    /// </summary>
    private void OnGameCenterAuthenticated(bool success)
    {
        // Unsubscribes before anything else, so each subscription triggers this handler once.
        UserProfile.OnGameCenterAuthenticated -= OnGameCenterAuthenticated;

        if (success)
        {
            // On success, shows the Game Center leaderboard for this challenge with the Today time
            // scope.
            GameCenterPlatform.ShowLeaderboardUI(m_challenge.LeaderBoardID(), UnityEngine.SocialPlatforms.TimeScope.Today);
        }
        else
        {
            // On failure, shows a critical-priority message box with no completion callback.
            var data = new MessageBox.MessageBoxData()
            {
                Title = "id_gamecenter_error",
                Body = "id_gameplay_error_desc",
                Dismiss = "id_okay"
            };

            ModalSystem.ShowModalDialog(m_modalDialogPrefab, ModalSystem.ModalPriority.Critical, data, null);
        }
    }

    /// <summary>
    /// Sets the animation state
    /// </summary>
    private void SetPanelAnimationState(bool end, bool instant)
    {
        if (m_infoPanelAnimation != null)
        {
            // Every state in the animation is driven the same way.
            foreach (AnimationState state in m_infoPanelAnimation)
            {
                if (instant)
                {
                    // Speed 0 holds the clip still at the chosen normalizedTime (1 for open, 0 for
                    // closed), so the Play call below only applies that pose.
                    state.speed = 0.0f;
                    state.normalizedTime = end ? 1.0f : 0.0f;
                }
                else
                {
                    // Playing backwards from time 0 would have nothing to play. Jumping to 1 first
                    // makes a close request run from the fully open pose down to 0.
                    if (!end && state.normalizedTime == 0.0f)
                    {
                        state.normalizedTime = 1.0f;
                    }

                    // Forward playback opens the panel and reverse playback closes it. A clip
                    // already in motion reverses from its current time.
                    state.speed = end ? 1.0f : -1.0f;
                }
            }

            // Play is called after all states are set so the new speed and time take effect
            // together.
            m_infoPanelAnimation.Play();
        }
    }


    //=========================================================================
    #endregion // Private methods
}
