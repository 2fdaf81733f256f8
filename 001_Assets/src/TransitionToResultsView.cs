/*
 * Moves the car camera and the high-res car camera to the loading view through a camera
 * transition, slowing game time while the transition runs. On entering, the high-res camera first
 * takes the car camera's current framing. Both cameras then get the same transition to the loading
 * frame provider. Every update keeps the high-res car index on the followed car and lowers
 * Time.timeScale. When the car camera reports that this transition has finished, time scale
 * returns to 1, the car camera turns off, the magic arrow reappears and the state exits.
 */
using Master.Operations;
using UnityEngine;

public class TransitionToResultsView : HSMStateBehaviour
{
    private const string c_timeKey              = "Time";
    /// <summary>
    /// Lower bound for Time.timeScale during the slow-down.
    /// </summary>
    private const float m_minSlowMoScale        = 0.05f;
    [SerializeField] private CameraController.Transition m_transition;
    private HighResCarIndex m_highResIndex;
    private CameraController m_carCamController;
    private float m_lastTime;
    private MagicArrow m_arrow;
    private Transform m_transToFollow;
    private float m_slowMoTime = 0.5f;

    private void StateLoaded()
    {
        // A static "Time" value overrides the transition length set in the inspector.
        m_transition.Time = GetStaticStateSafe<float>(c_timeKey, m_transition.Time);
    }

    private void StateEnter()
    {
        m_highResIndex = FindObjectOfType(typeof(HighResCarIndex)) as HighResCarIndex;
        CameraController highResController = m_highResIndex.CarCamera.GetComponent<CameraController>();
        CarCamera carCam = ((CarCamera)FindObjectOfType(typeof(CarCamera)));
        m_carCamController = carCam.GetComponent<CameraController>();

        // Taking the car camera's provider and forcing an update makes the high-res camera start
        // from the same view before it transitions.
        highResController.SetFrameProvider(m_carCamController.CurrentFrameProvider);
        highResController.ForceUpdate();
        highResController.SetFrameProvider(m_highResIndex.LoadingFrameProvider, m_transition);

        m_carCamController.SetFrameProvider(m_highResIndex.LoadingFrameProvider, m_transition);
        // The handler removes itself once the matching transition finishes.
        m_carCamController.TransitionFinished += new System.Action<CameraController.Transition>(OnTransitionFinished);

        // Real time is used because timeScale is about to change.
        m_lastTime = Time.realtimeSinceStartup;

        m_arrow = ((MagicArrow)FindObjectOfType(typeof(MagicArrow)));
        m_arrow.gameObject.SetActive(false);

        GhostRaceLogic logic = FindObjectOfType(typeof(GhostRaceLogic)) as GhostRaceLogic;
        // A ghost is followed only when one is set and the local racer is ignored; otherwise the
        // local racer's car is followed.
        if (logic.DataProvider.GhostToFollow > 0 &&
            logic.DataProvider.LocalRacer.Ignore)
        {
            m_transToFollow = logic.DataProvider.ClientRacerMap[logic.DataProvider.GhostToFollow].User.CarPointer.transform;
        }
        else
        {
            m_transToFollow = logic.DataProvider.LocalRacer.User.CarPointer.transform;
        }
    }

    private void StateUpdate()
    {
        Transform trans = m_highResIndex.transform;
        trans.rotation  = m_transToFollow.rotation;
        trans.position  = m_transToFollow.position;

        float currentTime   = Time.realtimeSinceStartup;
        float deltaTime     = currentTime - m_lastTime;
        // Scale drops by real elapsed time divided by 0.5 s, down to 0.05. Starting from 1, it
        // reaches the floor after about 0.475 s of real time.
        Time.timeScale      = Mathf.Max(Time.timeScale - deltaTime / m_slowMoTime, m_minSlowMoScale);
        m_lastTime          = Time.realtimeSinceStartup;
    }

    private void OnTransitionFinished(CameraController.Transition transition)
    {
        // Other transitions on the same controller are ignored.
        if (transition == m_transition)
        {
            m_carCamController.TransitionFinished -= new System.Action<CameraController.Transition>(OnTransitionFinished);

            Time.timeScale = 1.0f;
            m_carCamController.GetComponent<Camera>().enabled = false;
            m_arrow.gameObject.SetActive(true);

            StateRequestExit(HsmExitReason.Normal);
        }
    }
}
