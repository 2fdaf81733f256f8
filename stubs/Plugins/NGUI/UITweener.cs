// Stand-in for NGUI's UITweener: moves a value from its start to its end over the game loop's time and reports the end.
using System;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style
    {
        Once,
        Loop,
        PingPong,
    }

    public delegate void OnFinished(UITweener tween);

    public Style style;
    public float duration = 1f;
    public float delay;
    public OnFinished onFinished;

    private float m_factor;
    private float m_direction = 1f;
    private float m_delayLeft = -1f;

    // UI time ignores Time.timeScale, as NGUI's does, so that menus still move while the game is paused
    void Update()
    {
        float delta = Host.FrameStep;
        if (m_delayLeft < 0f)
        {
            m_delayLeft = delay;
        }
        if (m_delayLeft > 0f)
        {
            m_delayLeft -= delta;
            return;
        }
        m_factor += m_direction * (duration > 0f ? delta / duration : 1f);
        bool finished = style == Style.Once && (m_factor >= 1f || m_factor <= 0f);
        if (style == Style.Loop)
        {
            m_factor -= (float)Math.Floor(m_factor);
        }
        else if (style == Style.PingPong && (m_factor > 1f || m_factor < 0f))
        {
            m_factor = m_factor > 1f ? 2f - m_factor : -m_factor;
            m_direction = -m_direction;
        }
        m_factor = Mathf.Clamp01(m_factor);
        OnUpdate(m_factor);
        if (finished)
        {
            enabled = false;
            if (onFinished != null)
            {
                onFinished(this);
            }
        }
    }

    public void Play(bool forward)
    {
        m_direction = forward ? 1f : -1f;
        enabled = true;
    }

    // back to the start of the direction it plays in; the delay starts again
    public void Reset()
    {
        m_factor = m_direction > 0f ? 0f : 1f;
        m_delayLeft = -1f;
    }

    protected abstract void OnUpdate(float factor);
}
