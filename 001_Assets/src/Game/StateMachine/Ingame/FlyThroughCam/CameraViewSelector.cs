/*
 * Runs camera intro sequences built from TrackCameraView objects under an overlay root. Begin
 * gathers the camera controllers to drive and their faders, picks a view, and points every
 * controller at that view's frame provider. Update then counts down each view's delay, follows its
 * TransitionTo chain, and finally hands the controllers back to the car camera. Pressing the
 * primary mouse button shortens the current view and ends the chain. The MagicArrow is hidden
 * while a sequence plays and shown again when IsFinished turns true.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraViewSelector : MonoBehaviour
{
    [SerializeField]
    private CameraController m_raceCamController = null;
    [SerializeField]
    private CarCamera m_carCam = null;
    [SerializeField]
    private OverlayController m_viewOverlayRoot = null;
    [SerializeField]
    private float m_defaultExitFadeTime = 0.5f;

    private List<CameraController> m_controllers = new List<CameraController>();
    private List<CameraFade> m_faders = new List<CameraFade>();

    private float m_timer = 0f;
    private bool m_skip = false;
    /// <summary>
    /// Starts true, so IsFinished reads as finished before any Begin. Only Begin clears it, and
    /// only when it finds a view.
    /// </summary>
    private bool m_finished = true;
    private TrackCameraView m_currentView = null;
    private TrackCameraView.ViewType m_viewType = default(TrackCameraView.ViewType);

    /// <summary>
    /// Located in Begin when a view starts, and reactivated when the sequence ends.
    /// </summary>
    private MagicArrow m_arrow = null;

    public bool IsFinished { get { return m_finished; } }

    public void Begin(TrackCameraView.ViewType type, string viewName)
    {
        m_carCam.enabled = true;
        m_skip = false;

        // In editor mode only the car camera is enabled and the skip flag reset. Controllers,
        // views and IsFinished are left as they were.
        if (SetupDemoChallenge.EditorMode)
        {
            return;
        }

        m_controllers.Clear();

        if (type == TrackCameraView.ViewType.ChallengeRaceStart)
        {
            HighResCarIndex highResIndex = FindObjectOfType(typeof(HighResCarIndex)) as HighResCarIndex;

            // Passing true includes inactive children, and each controller found is enabled before
            // it joins the list.
            CameraController[] highResFlythroughCameras = highResIndex.GetComponentsInChildren<CameraController>(true);

            foreach (CameraController c in highResFlythroughCameras)
            {
                c.enabled = true;
                m_controllers.Add(c);
            }
        }

        // The race camera is always appended last. So m_controllers[0] is the first high-res
        // camera for a challenge race start and the race camera otherwise, and Update listens to
        // that first controller for the final transition.
        m_controllers.Add(m_raceCamController);

        m_faders.Clear();

        foreach (CameraController c in m_controllers)
        {
            CameraFade fader = c.GetComponent<CameraFade>();

            if (fader != null)
            {
                m_faders.Add(fader);
            }
        }

        TrackCameraView view = FindView(type, viewName);

        if (view != null)
        {
            CameraFrameProvider frameProvider = view.GetComponent<CameraFrameProvider>();
            
            if (frameProvider != null)
            {
                // Animation providers are optionally anchored to the player's car and then
                // started. Orbit providers get the car as target only when the view is relative to
                // it.
                if (frameProvider is AnimationFrameProvider)
                {
                    AnimationFrameProvider animationFrameProvider = frameProvider as AnimationFrameProvider;

                    if (view.RelativeToPlayerCar)
                    {
                        animationFrameProvider.RelativeTo = FindPlayerCarModel();
                    }

                    animationFrameProvider.CameraAnimation.Play();
                }
                else if (frameProvider is OrbitCameraFrameProvider && view.RelativeToPlayerCar)
                {
                    OrbitCameraFrameProvider ofp = frameProvider as OrbitCameraFrameProvider;

                    ofp.RelativeToTarget = true;

                    GameObject carModel = FindPlayerCarModel();

                    if (carModel != null)
                    {
                        ofp.Target = carModel.transform;	
                    }
                }

                foreach (CameraController c in m_controllers)
                {
                    c.SetFrameProvider(frameProvider);
                }
            }

            foreach (CameraFade fader in m_faders)
            {
                fader.FadeInColor = view.FadeInColor;
                fader.FadeOutColor = view.FadeOutColor;
                fader.FadeInBoundry = view.FadeInBoundry;
                fader.FadeOutBoundry = view.FadeOutBoundry;
            }

            // The delay becomes the countdown that Update runs down before leaving this view.
            m_timer = view.Delay;
            m_currentView = view;
            m_currentView.PlayEnterSound();

            m_viewType = type;
            m_finished = false;

            m_arrow = FindObjectOfType(typeof(MagicArrow)) as MagicArrow;
            m_arrow.gameObject.SetActive(false);
        }
        else
        {
            // No matching view: controllers go straight to the car camera. Faders start fully
            // opaque and fade to clear over m_defaultExitFadeTime, and the sequence is reported
            // finished at once.
            foreach (CameraController c in m_controllers)
            {
                c.SetFrameProvider(m_carCam);
            }

            foreach (CameraFade fader in m_faders)
            {
                fader.Alpha = 1.0f;
                fader.FadeTo(0.0f, Color.black, m_defaultExitFadeTime);
            }

            m_finished = true;
        }
    }

    public void Update()
    {
        if (m_currentView != null)
        {
            m_timer -= Time.deltaTime;

            if (m_timer <= 0.0f)
            {
                m_currentView.PlayExitSound();

                // The chain ends when a view has no successor or the player skipped, so a skip
                // drops any remaining views.
                if (m_currentView.TransitionTo == null || m_skip == true)
                {
                    bool isLastStage = true;

                    if (m_viewType == TrackCameraView.ViewType.ChallengeRaceStart)
                    {
                        // For a race start, another stage remains when a race-start view matching
                        // the current challenge's RaceStartViewName can be found. In that case the
                        // sequence finishes here without the transition back to the car camera.
                        isLastStage = FindView(TrackCameraView.ViewType.ChallengeRaceStart, ChallengeContext.CurrentChallenge.RaceStartViewName) == null;
                    }

                    if (isLastStage)
                    {
                        foreach (CameraController c in m_controllers)
                        {
                            c.SetFrameProvider(m_carCam, m_currentView.Transition);
                        }

                        // Completion waits for the first controller's transition to end, and the
                        // handler unsubscribes itself.
                        m_controllers[0].TransitionFinished += FinalTransitionFinished;
                    }
                    else
                    {
                        m_finished = true;
                        m_arrow.gameObject.SetActive(true);
                    }

                    foreach (CameraFade fader in m_faders)
                    {
                        fader.FadeTo(0.0f, m_currentView.ExitFadeColor, m_currentView.ExitFadeOutTime);
                    }

                    // Clearing the view stops the countdown and the skip check below.
                    m_currentView = null;
                }
                else
                {
                    CameraFrameProvider frameProvider = m_currentView.TransitionTo.GetComponent<CameraFrameProvider>();

                    if (frameProvider != null)
                    {
                        foreach (CameraController c in m_controllers)
                        {
                            c.SetFrameProvider(frameProvider, m_currentView.Transition);
                        }

                        // The successor becomes current and its own delay restarts the countdown.
                        // It is then set up the same way Begin sets up the first view.
                        m_currentView = m_currentView.TransitionTo;
                        m_timer = m_currentView.Delay;

                        if (frameProvider is AnimationFrameProvider)
                        {
                            AnimationFrameProvider animationFrameProvider = frameProvider as AnimationFrameProvider;

                            if (m_currentView.RelativeToPlayerCar)
                            {
                                animationFrameProvider.RelativeTo = FindPlayerCarModel();
                            }

                            animationFrameProvider.CameraAnimation.Play();
                        }
                        else if (frameProvider is OrbitCameraFrameProvider && m_currentView.RelativeToPlayerCar)
                        {
                            OrbitCameraFrameProvider ofp = frameProvider as OrbitCameraFrameProvider;

                            ofp.RelativeToTarget = true;

                            GameObject carModel = FindPlayerCarModel();
                            if (carModel != null)
                            {
                                ofp.Target = carModel.transform;
                            }
                        }

                        foreach (CameraFade fader in m_faders)
                        {
                            fader.FadeInColor = m_currentView.FadeInColor;
                            fader.FadeOutColor = m_currentView.FadeOutColor;
                            fader.FadeInBoundry = m_currentView.FadeInBoundry;
                            fader.FadeOutBoundry = m_currentView.FadeOutBoundry;
                        }

                        m_currentView.PlayEnterSound();
                    }
                }
            }
        }

        if (m_currentView != null && !m_skip)
        {
            if (Input.GetMouseButtonDown(0))
            {
                m_skip = true;

                // A skip leaves at most one second: a timer of 4.2 becomes 1, while 0.3 stays 0.3.
                // Faders fade to opaque black over that same time.
                m_timer = Mathf.Min(m_timer, 1f);

                foreach (CameraFade fader in m_faders)
                {
                    fader.FadeTo(1.0f, Color.black, m_timer);
                }

                AudioManager.StopSound("RS_Music", this.gameObject);
            }

            if (!m_skip)
            {
                // Fraction of the view's delay already elapsed, passed to the faders. With Delay 4
                // and 1 second left it is 0.75, and a zero delay gives 1.
                float interpValue = (m_currentView.Delay > 0.0f) ? (1.0f - Mathf.Clamp01(m_timer / m_currentView.Delay)) : 1.0f;

                foreach (CameraFade fader in m_faders)
                {
                    fader.InterpValue = interpValue;
                }
            }
        }
    }

    /// <summary>
    /// Find a camera view object, if a name is not specified, find a random one
    /// </summary>
    TrackCameraView FindView(TrackCameraView.ViewType type, string viewName)
    {
        // An empty name first tries a random view of this type from a TrackCameraViewRandomList
        // under the overlay root. If that gives nothing, it falls back to a view named Default.
        if(string.IsNullOrEmpty(viewName))
        {
            TrackCameraViewRandomList randomViewList = m_viewOverlayRoot.GetComponentInChildren<TrackCameraViewRandomList>();
            if (randomViewList != null)
            {
                TrackCameraView defaultView = randomViewList.GetRandomView(type);
                if(defaultView != null)
                    return defaultView;
            }
            viewName = "Default";
        }

        // Searches active children only and returns the first whose type and GameObject name both
        // match, or null.
        TrackCameraView[] foundViews = m_viewOverlayRoot.GetComponentsInChildren<TrackCameraView>();
        foreach(TrackCameraView possibleView in foundViews)
        {
            if(possibleView.Type == type && possibleView.name == viewName)
                return possibleView;
        }
        return null;
    }

    /// <summary>
    /// Completion handler for the last transition back to the car camera. It detaches itself so it
    /// runs once, then marks the sequence finished and shows the arrow.
    /// </summary>
    void FinalTransitionFinished(CameraController.Transition trans)
    {
        m_controllers[0].TransitionFinished -= FinalTransitionFinished;

        m_finished = true;
        m_arrow.gameObject.SetActive(true);
    }

    GameObject FindPlayerCarModel()
    {
        // In a ghost run-off the shots follow the ghost's car. The challenge's ghost index is
        // mapped through the instance's ghost map to a user index, and that user's car is
        // returned; otherwise the local user's car is returned.
        if (ChallengeContext.CurrentChallenge.StartType == Challenge.StartTypeDefinition.GhostRunoff)
        {
            int ghostUserIndex = ChallengeContext.CurrentChallengeInstance.GhostMap[ChallengeContext.CurrentChallenge.GhostIndex];
            UserState ghostUser = GameSession.Users.GetUser(ghostUserIndex);
            return ghostUser.CarPointer; 
        }

        return GameSession.Users.LocalUser.CarPointer;
    }
}
