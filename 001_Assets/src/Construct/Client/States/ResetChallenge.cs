/*
 * Fades the car camera to black in real-time mode. The fade-finished callback then resets the
 * ghost race, counts a retry in both contexts, restores the fade's previous time mode,
 * unsubscribes and exits.
 */
using UnityEngine;

public class ResetChallenge : HSMStateBehaviour
{
    [SerializeField]
    private float m_fadeTime = 0.5f;

    private CameraFade m_carCameraFade;
    private bool m_wasUsingRealtime;

    public ResetChallenge()
    {
    }

    private void StateEnter()
    {
        CarCamera carCamera = FindObjectOfType(typeof(CarCamera)) as CarCamera;
        m_carCameraFade = carCamera.GetComponent<CameraFade>();
        m_carCameraFade.FadeFinished += FadeFinished;

        m_wasUsingRealtime = m_carCameraFade.UseRealtime;
        m_carCameraFade.UseRealtime = true;
        m_carCameraFade.FadeTo(1.0f, Color.black, m_fadeTime);
    }

    private void FadeFinished()
    {
        GhostRaceLogic raceLogic = FindObjectOfType(typeof(GhostRaceLogic)) as GhostRaceLogic;
        raceLogic.Reset();
        RaceContext.RetryCount++;
        RaceSessionContext.RetryCount++;
        m_carCameraFade.UseRealtime = m_wasUsingRealtime;
        // Unsubscribing here stops a later fade on this camera from running the reset again.
        m_carCameraFade.FadeFinished -= FadeFinished;

        StateRequestExit();
    }
}
