/*
 * Acts as a transition-off that waits for a tap. BeginTransition plays the configured animations
 * and arms tapping. The next click plays every child TweenAlpha in reverse with the first tween's
 * duration, and IsDone becomes true when that first tween finishes. When there are no tweens,
 * IsDone becomes true on the tap itself.
 */
using UnityEngine;

public class TapAndFadeTransitionOff : MonoBehaviour, ITransitionInterface
{
    [SerializeField]
    private Animation[] m_animationsToPlay = null;

    /// <summary>
    /// Gathered once in Awake. The first entry sets the shared duration and carries the finish
    /// handler.
    /// </summary>
    private TweenAlpha[] m_tweenAlphas;
    private bool m_isDone = false;
    private bool m_tapEnabled = false;

    private void BindModalInstance(
    IScreenModalInstance screenModal)
    {
        screenModal.TransitionOffInterface = this;
    }

    void Awake()
    {
        m_tweenAlphas = GetComponentsInChildren<TweenAlpha>();
    }

    void OnClick()
    {
        if (m_tapEnabled)
        {
            // Disarmed at once, so more taps during the fade neither restart the tweens nor add
            // another handler.
            m_tapEnabled = false;

            if (m_tweenAlphas.Length > 0)
            {
                m_isDone = false;

                foreach (TweenAlpha alpha in m_tweenAlphas)
                {
                    alpha.enabled = true;
                    alpha.Play(false);
                    alpha.Reset();
                    alpha.duration = m_tweenAlphas[0].duration;
                }

                m_tweenAlphas[0].onFinished += OnTweenFinished;
            }
            else
            {
                m_isDone = true;
            }
        }
    }

    void OnTweenFinished(UITweener tween)
    {
        m_isDone = true;
        // Unhooks itself, so a later fade does not call this handler twice.
        tween.onFinished -= OnTweenFinished;
    }

    public void BeginTransition()
    {
        m_tapEnabled = true;

        foreach (Animation anim in m_animationsToPlay)
        {
            anim.Play();
        }
    }

    public bool IsDone()
    {
        return m_isDone;
    }
}
