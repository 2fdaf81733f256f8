/*
 * Fades the high-res car's blackout panel in or out along an animation curve and tints its
 * gradient sprite with the current team's third color. The direction, duration and sprite path
 * come from static state keys, each with a fallback. Timing uses real time since startup, so the
 * fade does not depend on the time scale.
 */
using UnityEngine;

public class FadeCarBackground : HSMStateBehaviour
{
    private const string c_fadeInKey = "FadeIn";
    private const string c_fadeTimeKey = "Time";
    private const string c_gradSpritePath = "GradPath";

    [SerializeField]
    private AnimationCurve m_alphaFade;

    [SerializeField]
    private float m_defaultFadeTime = 0.5f;

    private float m_timeInFade;
    private UIPanel m_fadePanel;
    private bool m_fadeIn;
    private float m_lastTime;

    public FadeCarBackground()
    {
    }

    private void StateEnter()
    {
        m_timeInFade = 0.0f;

        HighResCarIndex carIndex = FindObjectOfType(typeof(HighResCarIndex)) as HighResCarIndex;
        m_fadePanel = carIndex.BlackoutPanel.GetComponentInChildren<UIPanel>();

        m_fadeIn = GetStaticStateSafe(c_fadeInKey, false);
        // This overwrites the serialized field, so a later entry without the Time key reuses the
        // last duration that was read.
        m_defaultFadeTime = GetStaticStateSafe(c_fadeTimeKey, m_defaultFadeTime);

        m_lastTime = Time.realtimeSinceStartup;

        string gradPath = GetStaticStateSafe(c_gradSpritePath, "Panel/FadeGrad");
        UISprite sprite = carIndex.BlackoutPanel.transform.Find(gradPath).GetComponent<UISprite>();
        sprite.color = ChallengeContext.CurrentTeam.ThirdColor; //third color is gradient color
    }

    private void StateUpdate()
    {
        // Example: with a duration of 0.5 and 0.25 elapsed, the curve is sampled at 0.5. When
        // m_fadeIn is false, the clamped value is inverted.
        float alpha = Mathf.Clamp01(m_alphaFade.Evaluate(m_timeInFade / m_defaultFadeTime));
        if(!m_fadeIn)
        {
            alpha = 1 - alpha;
        }

        m_fadePanel.alpha = alpha;

        // Exit is checked before elapsed time grows, so the final frame draws the value at or past
        // the end of the curve.
        if(m_timeInFade >= m_defaultFadeTime)
        {
            StateRequestExit(0);
        }

        float time = Time.realtimeSinceStartup;
        m_timeInFade += time - m_lastTime;
        m_lastTime = Time.realtimeSinceStartup;
    }
}
