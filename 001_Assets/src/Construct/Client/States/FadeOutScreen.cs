/*
 * Sets the alpha of every UI panel under the closest UI parent from an animation curve for
 * m_fadeOutTime seconds, then exits through exit 0.
 */
using UnityEngine;

public class FadeOutScreen : HSMUIStateBehaviour
{
    [SerializeField]
    private AnimationCurve m_alphaFade;

    [SerializeField]
    private float m_fadeOutTime = 0.5f;

    private UIPanel[] m_panels;
    private float m_timeInFade;

    public FadeOutScreen()
    {
    }

    public void StateEnter()
    {
        m_timeInFade = 0.0f;
        m_panels = ClosestUIParent.GetComponentsInChildren<UIPanel>();
    }

    public void StateUpdate()
    {
        float alpha = Mathf.Clamp01(m_alphaFade.Evaluate(m_timeInFade / m_fadeOutTime));

        for(int i = 0; i < m_panels.Length; ++i)
        {
            // Panels already at zero alpha are skipped, so a panel that reaches zero stays hidden
            // for the rest of the fade.
            if(m_panels[i].alpha != 0.0f)
            {
                m_panels[i].alpha = alpha;
            }
        }

        if(m_timeInFade >= m_fadeOutTime)
        {
            StateRequestExit(0);
        }
        m_timeInFade += Time.deltaTime;
    }
}
