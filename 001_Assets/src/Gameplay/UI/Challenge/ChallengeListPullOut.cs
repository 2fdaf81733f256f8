using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using Elvevik.Social;

/// <summary>
/// Handles the challenge list slide out.  Will also hide the challenge list
/// window when not needed.
/// </summary>
[RequireComponent(typeof(SpringPosition))]
public class ChallengeListPullOut : MonoBehaviour
{
    [SerializeField]
    private float m_leftSnapOffset = 100.0f; // For left snap, the snap = NGUI Center + val

    [SerializeField]
    private float m_rightSnapOffset = 100.0f; // For right snap, the snap = NGUI Width + val

    /// <summary>
    /// Distance past the NGUI width for a full hide. It must differ from m_rightSnapOffset, or
    /// IsHidden and IsClosed would match the same position.
    /// </summary>
    [SerializeField]
    private float m_disappearOffset = 200.0f;

    // Float value, if the velocity exceeds this threshold,
    // it will be considered a swipe and swipe to that particular direction.
    // You can bias it towards either left or right by adding a 
    // negative or positive value.  The higher the threshold, the harder it 
    // will be to swipe (in either direction)
    [SerializeField]
    private float m_swipeVelThreshold = 50.0f;

    // If the pull out didnt surpass the threshold,
    // Use this time to determine how long the person has to 
    // hold their tap before the pull out is considered not to be
    // a tap but a drag
    [SerializeField]
    private float m_tapTime = 0.2f;

    // The rate go the X velocity dampens
    [SerializeField]
    private float m_swipeVelocityDampening = 1000.0f;

    [SerializeField]
    private SpringPosition m_spring;

    [SerializeField]
    private TweenColor[] m_secondaryColorArrows;

    [SerializeField]
    private UISprite[] m_primaryColorSprites;
    [SerializeField]
    private UISprite[] m_secondaryColorSprites;

    [SerializeField]
    private GameObject m_shareGlow;

    [SerializeField]
    private GameObject m_newRibbonRoot;
    [SerializeField]
    private GameObject[] m_starOff;
    [SerializeField]
    private GameObject[] m_starOn;

    /// <summary>
    /// Counts down from m_tapTime after a press. If it is still positive on release, the touch
    /// counts as a tap.
    /// </summary>
    private float m_tapTimer;
    private bool m_touchDown;
    private float m_xVelocity;
    private LicensedTeamAsset m_lastTeam;
    [SerializeField]
    private GameObject m_disableChild; // GameObject to disable when off screen
    private FxController m_fxController;
    private bool m_syncedArrows;

    public Action AboutToShow;
    public Action AboutToHide;
    public Action DragDown;
    public Action DragUp;

    // internal storage
    private Vector3 m_lastTouchPosition = Vector3.zero;
    /// <summary>
    /// Replaced in Awake; all position maths use the value from Utilities.NGUIWidth.
    /// </summary>
    private float m_nguiWidth = 1024;

    // if the bar was opened by a button, we are possibly hiding it.
    // There are some clicks we want to ignore while we are hiding.
    private bool m_ignoreInput = false;

    void Awake()
    {
        m_nguiWidth = Utilities.NGUIWidth;
    }

    // Use this for initialization
    void Start()
    {
        Vector3 position = transform.localPosition;
        // Starts at the fully hidden position that IsHidden tests for: 1224 with width 1024 and
        // disappear offset 200.
        position.x = m_nguiWidth + m_disappearOffset;
        transform.localPosition = position;

        m_fxController = FindObjectOfType(typeof(FxController)) as FxController;

        if (m_fxController == null)
        {
            DebugUtils.Assert("ChallengeListPullOut: Unable to find FxController!");
        }

        if (m_disableChild != null)
        {
            m_disableChild.SetActive(false);
        }

        // listen for spring changes
        m_spring.onFinished += OnSpringFinished;
    }

    /// <summary>
    /// Press
    /// </summary>
    /// <param name="btn">Btn.</param>
    private void OnPress(GameObject btn)
    {
        m_touchDown = true;
        m_lastTouchPosition = Input.mousePosition;

        // Touch state is recorded even while input is ignored, so Update still follows the
        // pointer. Only the spring stop, tap timer and DragDown are skipped.
        if (m_ignoreInput)
        {
            return;
        }

        if (m_disableChild != null)
        {
            m_disableChild.SetActive(true);
        }
        m_spring.enabled = false;

        m_tapTimer = m_tapTime;

        if (DragDown != null)
        {
            DragDown();
        }
    }

    /// <summary>
    /// OnRelease
    /// </summary>
    /// <param name="btn">Btn.</param>
    private void OnRelease(GameObject btn)
    {
        m_touchDown = false;

        // DragUp fires before the ignore check, so listeners receive it even for releases that are
        // otherwise ignored.
        if (DragUp != null)
        {
            DragUp();
        }

        if (m_ignoreInput)
        {
            return;
        }

        // Positive velocity means a drag to the right, toward the closed tab, so it hides; a
        // leftward swipe opens.
        if (Mathf.Abs(m_xVelocity) > m_swipeVelThreshold)
        {
            if (m_xVelocity > 0)
            {
                Hide(false);
            }
            else
            {
                Show();
            }
        }
        else
        {
            // The percentage from left
            float xSnapPercentage = transform.localPosition.x / (m_nguiWidth + m_rightSnapOffset);

            // Reversed if was a tap
            if (m_tapTimer > 0.0f)
            {
                // A tap flips the decision so that it toggles. Tapping the closed tab (fraction
                // near 1) opens the panel. Tapping the open panel at x = 100 of 1124 gives 0.09,
                // flipped to 0.91, which hides it.
                xSnapPercentage = 1.0f - xSnapPercentage;
            }

            if (xSnapPercentage > 0.5f)
            {
                Hide(false);
            }
            else
            {
                Show();
            }
        }

        // Enable the spring so that it can snap to position
        m_spring.enabled = true;
        m_xVelocity = 0.0f;
    }

    private void OnTeamChangeReady(LicensedTeamAsset currentTeam)
    {
        ChangeTeamIfNeeded();
    }

    /// <summary>
    /// OnEnable
    /// </summary>
    private void OnEnable()
    {
        // When the menus are enabled, they might be enabled with a new cached team
        // Just check on enable to see if something has changed.
        ChangeTeamIfNeeded();
        // Checks immediately on enable, then listens. OnDisable removes the same handler, so
        // repeated enabling does not stack subscriptions.
        HighResCarChallengeWatcher.OnTeamReadyToChange += OnTeamChangeReady;
    }

    /// <summary>
    /// OnDisable
    /// </summary>
    private void OnDisable()
    {
        HighResCarChallengeWatcher.OnTeamReadyToChange -= OnTeamChangeReady;
    }

    /// <summary>
    /// Will check to see if the current seleted team has changed.
    /// If so, it will update UI colours and update the UI to
    /// show current progress against challenge list.
    /// </summary>
    private void ChangeTeamIfNeeded()
    {
        // When the menus are enabled, they might be enabled with a new cached team
        // Just check on enable to see if something has changed.
        if (ChallengeContext.CurrentTeam != m_lastTeam)
        {
            // Check the challenges to see if there are any new challenges on this team
            // Apply colours here...
            void ChangeArrowColoursToTeam()
            {
                foreach (var arrow in m_secondaryColorArrows)
                {
                    arrow.from = ChallengeContext.CurrentTeam.SecondaryColor;
                }
            }
            void ChangeSpriteColoursToTeam()
            {
                foreach (var primaryColorSprite in m_primaryColorSprites)
                {
                    primaryColorSprite.color = ChallengeContext.CurrentTeam.PrimaryColor;
                }
                foreach (var secondaryColorSprite in m_secondaryColorSprites)
                {
                    secondaryColorSprite.color = ChallengeContext.CurrentTeam.SecondaryColor;
                }
            }

            ChangeArrowColoursToTeam();
            ChangeSpriteColoursToTeam();

            // Record the last team
            m_lastTeam = ChallengeContext.CurrentTeam;

            // Set the new ribbon and the completion date label
            int starCount = ChallengeContext.CurrentListOfChallenges.QuerryAllStars();
            IEnumerable<Challenge> teamChallenges = ChallengeContext.CurrentListOfChallenges.TeamChallengesQuerry(ChallengeContext.CurrentTeam);

            bool hasNewChallenges = false;
            foreach (Challenge c in teamChallenges)
            {
                // The first unplayed challenge that is unlocked for the current global and team
                // star counts is enough to show the ribbon.
                if (c.HasBeenPlayed == false && c.IsUnlocked(starCount, ChallengeContext.CurrentListOfChallenges.QuerryTeamStars(ChallengeContext.CurrentTeam)))
                {
                    // inform if this is the first new one we find
                    hasNewChallenges = true;
                    break;
                }
            }
            m_newRibbonRoot.SetActive(hasNewChallenges);

            // Set the team completion stars
            int numChallenges = teamChallenges.Count();
            int numComplete = ChallengeContext.CurrentListOfChallenges.QueryCompletedChallenges(teamChallenges);

            // A team with no challenges counts as all complete here. The arrow division below then
            // becomes 0/0, a NaN that fails every comparison and clears all arrows.
            bool hasCompletedAll = numComplete == numChallenges;
            foreach (GameObject star in m_starOff)
            {
                star.SetActive(!hasCompletedAll);
            }
            foreach (GameObject star in m_starOn)
            {
                star.SetActive(hasCompletedAll);
            }

            //Only show the glow when all challenges are proven complete!
            m_shareGlow.gameObject.SetActive(hasCompletedAll);
            if (hasCompletedAll)
            {
                UIWidgetAnimateColor widgetColor = m_shareGlow.GetComponent<UIWidgetAnimateColor>();
                widgetColor.color = ChallengeContext.CurrentTeam.PrimaryColor;
                m_shareGlow.animation.enabled = hasCompletedAll;
            }

            //Also options to hide/show each arrow..
            float numTrophies = (float)numComplete / (float) numChallenges;
            // Arrow i, counted from the end of the array, stays coloured while the completed
            // fraction exceeds i / arrow count. With 4 arrows and 2 of 4 complete (0.5), the
            // thresholds 0, 0.25, 0.5 and 0.75 keep the last two arrows and clear the first two.
            // With nothing complete, every arrow is cleared.
            float onePerCent = (1.0f / m_secondaryColorArrows.Length);
            for (int i = 0; i < m_secondaryColorArrows.Length; i++)
            {
                var flipI = m_secondaryColorArrows.Length - i - 1;
                var isActive = (numTrophies > onePerCent * i);
                m_secondaryColorArrows[flipI].to = (isActive) ? m_secondaryColorArrows[flipI].from : Color.clear;
            }
        }
    }

    /// <summary>
    /// Update
    /// </summary>
    private void Update()
    {
        if (m_touchDown)
        {
            Vector3 newPos = transform.localPosition;
            // Mouse deltas are in screen pixels and are rescaled to NGUI units. With an NGUI width
            // of 1024 on a 2048-pixel-wide screen, a 10-pixel move shifts the panel 5 units.
            float diff = (Input.mousePosition.x - m_lastTouchPosition.x) * (m_nguiWidth / (float)Screen.width);

            newPos.x += diff;
            // The velocity sums raw per-frame deltas rather than dividing by time. Update pulls it
            // toward zero at m_swipeVelocityDampening units per second, so at 1000 an accumulated
            // 50 decays in 0.05 s.
            m_xVelocity += diff;
            newPos.x = Mathf.Clamp(newPos.x, m_leftSnapOffset, m_nguiWidth + m_rightSnapOffset);
            transform.localPosition = newPos;

            m_lastTouchPosition = Input.mousePosition;
        }

        // Dampen the velocity
        m_xVelocity = Mathf.MoveTowards(m_xVelocity, 0, m_swipeVelocityDampening * Time.deltaTime);


        if (m_fxController != null && !IsHidden)
        {
            // Blur is 1 minus the fraction of the closed position. Fully open at x = 100 of 1124
            // gives about 0.91; the closed tab gives 0.
            float percentInScreen = Mathf.Clamp01(transform.localPosition.x / (m_nguiWidth + m_rightSnapOffset));
            m_fxController.m_blurAmount = 1.0f - percentInScreen;
        }

        if (m_tapTimer > 0.0f)
        {
            m_tapTimer -= Time.deltaTime;
        }

        // Arrows could appear randomly coloured at startup in the Calendar and Slide-Out Menus.
        // Fix : Referencing each arrow in a for loop ,calling Reset() and Play() for each arrow.
        if (!m_syncedArrows)
        {
            foreach (TweenColor t in m_secondaryColorArrows)
            {
                t.Reset();
                t.Play(true);
            }
            m_syncedArrows = true;
        }

        // The back key is consumed and played as a press followed by a release with no movement.
        // The fresh tap timer makes it a tap, which toggles the panel.
        if (BackKeyEnums.m_menuState == menuState.CHALLENGELIST && BackKeyEnums.m_activeBackKey)
        {
            BackKeyEnums.m_activeBackKey = false;
            this.OnPress(null);
            this.OnRelease(null);
        }
    }

    /// <summary>
    /// OnDestroy.
    /// </summary>
    private void OnDestroy()
    {
        // Reset the blur amount
        if (m_fxController != null)
        {
            // Clears the blur this component drives so it does not linger once the pull-out is
            // gone.
            m_fxController.m_blurAmount = 0.0f;
        }
    }

    public void Hide(bool fully)
    {
        // A full hide parks the panel beyond the closed tab and ignores presses until Show. A
        // partial hide snaps to the tab and raises AboutToHide, which a full hide does not.
        m_spring.target.x = m_nguiWidth + (fully ? m_disappearOffset : m_rightSnapOffset);
        m_spring.enabled = true;
        m_xVelocity = 0.0f;

        m_ignoreInput = fully;

        // we are no longer touching the pullout
        m_touchDown = false;

        if (!fully && AboutToHide != null)
        {
            AboutToHide();
        }
    }

    public bool IsHidden
    {
        get
        {
            // Each property matches only once the panel sits on that target. While the spring is
            // moving both are false, so the blur keeps updating.
            return Mathf.Approximately(transform.localPosition.x, m_nguiWidth + m_disappearOffset);
        }
    }

    public bool IsClosed
    {
        get
        {
            return Mathf.Approximately(transform.localPosition.x, m_nguiWidth + m_rightSnapOffset);
        }
    }

    public void Show()
    {
        m_spring.target.x = 0 + m_leftSnapOffset;
        m_spring.enabled = true;
        m_xVelocity = 0.0f;

        if (m_disableChild != null)
        {
            m_disableChild.SetActive(true);
        }

        m_ignoreInput = false;

        if (AboutToShow != null)
        {
            AboutToShow();
        }
    }

    public void OnShareClick()
    {
        SocialShareEvent shareEvent;
        // Compares completions across the whole challenge list, not only the current team, to
        // choose between the completion and progress messages.
        if (ChallengeContext.CurrentListOfChallenges.QueryCompletedChallenges()
            == ChallengeContext.CurrentListOfChallenges.Challenges.Length)
        {
            shareEvent = new SocialShareEvent();
            shareEvent.Source = "ChallengePullOut";
            shareEvent.CurrentApplicationState = ApplicationEventsListener.CurrentSessionState;
            MonoSingleton<SocialManager>.Instance.Share("ID_COMPLETION", null, shareEvent);
        }
        else
        {
            shareEvent = new SocialShareEvent();
            shareEvent.Source = "ChallengePullOut";
            shareEvent.CurrentApplicationState = ApplicationEventsListener.CurrentSessionState;
            MonoSingleton<SocialManager>.Instance.Share("ID_PROGRESS", null, shareEvent);
        }
    }

    /// <summary>
    /// OnSpringFinished
    /// </summary>
    public void OnSpringFinished(SpringPosition spring)
    {

        // The child is switched off only when the spring settles on the closed or hidden position,
        // never after opening.
        if (IsHidden || IsClosed)
        {
            if (m_disableChild != null)
            {
                m_disableChild.SetActive(false);
            }
        }
    }
}
