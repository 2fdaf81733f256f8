using System;
using UnityEngine;

/// <summary>
/// The tab by which a UIPulloutPanel is tapped open or dragged: NGUI's press starts a drag, its release ends it
/// (DownTime says how long it was held, so that the panel can tell a tap from a drag), and a click is a click.
/// </summary>
public class UIPulloutTab : MonoBehaviour
{
    public event Action<UIPulloutTab> ClickEvent;
    public event Action<UIPulloutTab> DragStartEvent;
    public event Action<UIPulloutTab> DragEndEvent;

    private float m_pressTime;

    public float DownTime { get; private set; }

    private void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            m_pressTime = Time.realtimeSinceStartup;
            if (DragStartEvent != null)
            {
                DragStartEvent(this);
            }
        }
        else
        {
            DownTime = Time.realtimeSinceStartup - m_pressTime;
            if (DragEndEvent != null)
            {
                DragEndEvent(this);
            }
        }
    }

    private void OnClick()
    {
        if (ClickEvent != null)
        {
            ClickEvent(this);
        }
    }
}
