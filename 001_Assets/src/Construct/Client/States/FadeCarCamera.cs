/*
 * Fades the high-res car camera to black over a time read at load. Once that time has passed, it
 * clears the blackout panel's alpha, enables the temporary camera under the car camera and exits
 * through exit 0.
 */
using UnityEngine;

public class FadeCarCamera : HSMStateBehaviour
{
    private const float c_defaultFadeTime = 1.0f;
    private const string c_timeStaticStateKey = "FadeTime";

    private CameraFade m_fade;
    private float m_timeInFade;
    private float m_fadeTime = c_defaultFadeTime;
    private HighResCarIndex m_index;

    public FadeCarCamera()
    {
    }

    private void StateLoaded()
    {
        // Read in StateLoaded rather than on entry, so every entry uses the same fade time.
        m_fadeTime = GetStaticStateSafe(c_timeStaticStateKey, c_defaultFadeTime);
    }

    private void StateEnter()
    {
        m_index = FindObjectOfType(typeof(HighResCarIndex)) as HighResCarIndex;
        m_fade = m_index.CarCamera.GetComponent<CameraFade>();

        m_fade.FadeInColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
        m_fade.FadeOutColor = new Color(0.0f, 0.0f, 0.0f, 1.0f);
        m_fade.FadeTo(1.0f, Color.black, m_fadeTime);
        
        m_timeInFade = 0.0f;
    }

    private void StateUpdate()
    {
        if(m_timeInFade >= m_fadeTime)
        {
            UIPanel panel = m_index.BlackoutPanel.GetComponentInChildren<UIPanel>();
            panel.alpha = 0.0f;
            
            Transform temp = m_index.CarCamera.transform.Find("TempCameraContainer");
            // The TempCameraContainer child must exist here, for example as built by
            // PrepareFrontendCarForCinematic.
            temp.camera.enabled = true;

            StateRequestExit(0);
        }
        // Advances by scaled frame time, so the wait follows Time.timeScale.
        m_timeInFade += Time.deltaTime;
    }
}
