using UnityEngine;

/// <summary>
/// Attaching this script to an object will make it respond to clicks by sending out a trigger event
/// </summary>
[AddComponentMenu("NGUI/Interaction/Button Event")]
public class UIButtonEvent : MonoBehaviour {
    /// <summary>
    /// Cached transform
    /// </summary>
    Transform m_transform;

    /// <summary>
    /// Cached gameObject
    /// </summary>
    GameObject m_gameobject;

    /// <summary>
    /// Whether the Start function has been fired
    /// </summary>
    bool m_started;

    /// <summary>
    /// Whether the collider is currently highlighted
    /// </summary>
    bool m_highlighted;

    /// <summary>
    /// Events emitted
    /// </summary>
    public event System.Action<UIButtonEvent> PressEvent;
    public event System.Action<UIButtonEvent> ReleaseEvent;
    public event System.Action<UIButtonEvent> ClickEvent;
    public event System.Action<UIButtonEvent> DoubleClickEvent;
    public event System.Action<UIButtonEvent> MouseOverEvent;
    public event System.Action<UIButtonEvent> MouseOutEvent;

    /// <summary>
    /// Cached transform
    /// </summary>
    public Transform CachedTransform { get { return m_transform; } }

    /// <summary>
    /// Cached gameObject
    /// </summary>
    public GameObject CachedGameObject { get { return m_gameobject; } }

    /// <summary>
    /// Whether the Start function has been fired
    /// </summary>
    public bool Started { get { return m_started; } }

    /// <summary>
    /// Whether the collider is currently highlighted
    /// </summary>
    public bool Highlighted { get { return m_highlighted; } }

    /// <summary>
    /// Cache ourself and our gameobject
    /// </summary>
    void Awake() {
        m_transform = transform;
        m_gameobject = base.gameObject;
    }

    void Start() {
        m_started = true;
    }

    void OnEnable() {
        // Only re-checks hover when this button was highlighted before it was disabled. The real
        // hover state is re-read so that a hover-out missed while disabled still gets sent. The
        // m_started guard skips the first OnEnable, which Unity runs before Start.
        if (m_started && m_highlighted) { OnHover(UICamera.IsHighlighted(m_gameobject)); }
    }

    /// <summary>
    /// Handlers run before m_highlighted is updated, so Highlighted still holds the previous state
    /// inside a handler. While disabled, the state is left unchanged.
    /// </summary>
    void OnHover(bool isOver) {
        if (enabled) {
            if (isOver && MouseOverEvent != null) {
                MouseOverEvent(this);
            } else if (!isOver && MouseOutEvent != null) {
                MouseOutEvent(this);
            }
            m_highlighted = isOver;
        }
    }

    /// <summary>
    /// Press and release are forwarded only. Nothing is recorded, so a release that arrives while
    /// disabled is dropped.
    /// </summary>
    void OnPress(bool isPressed) {
        if (enabled) {
            if (isPressed && PressEvent != null) {
                PressEvent(this);
            } else if (!isPressed && ReleaseEvent != null) {
                ReleaseEvent(this);
            }
        }
    }

    void OnClick() {
        if (enabled && ClickEvent != null) {
            ClickEvent(this);
        }
    }

    void OnDoubleClick() {
        if (enabled && DoubleClickEvent != null) {
            DoubleClickEvent(this);
        }
    }
}
