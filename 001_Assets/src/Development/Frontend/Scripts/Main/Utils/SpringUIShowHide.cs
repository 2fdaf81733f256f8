/*
 * Slides a UI object between HidePosition and ShowPosition with a SpringPosition and tracks a
 * four-state show/hide machine. Show, Hide, Toggle and BeginTransition set the target state and
 * start the spring. Update restarts a disabled spring during a transition and forces the finish
 * once the object is within a tiny distance of its target. OnSpringFinished settles the state, can
 * deactivate the object once hidden, and reports the result through OnFinished. Through the
 * transition interface, IsDone is true only while the object rests in Hidden or Shown.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(SpringPosition))]
public class SpringUIShowHide : MonoBehaviour, ITransitionInterface 
{
    public enum SpringState
    {
        Hidden,   // Not visible
        Showing,  // Animating to "Shown" state
        Shown,    // Fully on-screen
        Hiding    // Animating to "Hidden" state
    }

    [SerializeField]
    public Vector3 ShowPosition;
    [SerializeField]
    public Vector3 HidePosition;
    [SerializeField]
    private bool m_disableWhenHidden = false;
    [SerializeField]
    private bool m_doAutoTransition = true;
    [SerializeField]
    private bool m_registerOnTransition = true;
    [SerializeField]
    private bool m_registerOffTransition = true;

    /// <summary>
    /// Raised after every spring finish with the settled state. A finish that arrives outside a
    /// transition raises it with the unchanged state.
    /// </summary>
    public System.Action<SpringState> OnFinished;

    SpringPosition m_spring;
    SpringState m_state;

    /// <summary>
    /// Progress toward ShowPosition: 1 at ShowPosition, falling to 0 at the show-to-hide distance
    /// or beyond. Example: with the two positions 100 units apart and the object 25 units from
    /// ShowPosition, the result is 1 - 0.25 = 0.75.
    /// </summary>
    public float LerpT
    {
        get
        {
            float totalDist = Vector3.Distance(ShowPosition, HidePosition);
            float currentDist = Vector3.Distance(ShowPosition, transform.localPosition);
            float ret = 1f - Mathf.Clamp01(currentDist / totalDist);
            return ret;
        }
    }

    public SpringState State
    {
        get { return m_state; }
    }

    public bool IsTransitioning
    {
        get { return m_state == SpringState.Hiding || m_state == SpringState.Showing; }
    }

    void Awake()
    {
        m_spring = GetComponent<SpringPosition>();
        // The spring stays disabled until a transition starts. onFinished is hooked once here, so
        // the spring's own finish and the distance check in Update both settle the state through
        // OnSpringFinished.
        m_spring.enabled = false;
        m_spring.onFinished += OnSpringFinished;
    }

    void Start()
    {
        // Starts at the hidden position, matching m_state's default of Hidden, the enum's first
        // value.
        transform.localPosition = HidePosition;
    }

    void OnSpringFinished(SpringPosition spring)
    {
        if (m_state == SpringState.Showing)
        {
            m_state = SpringState.Shown;
        }
        else if (m_state == SpringState.Hiding)
        {
            m_state = SpringState.Hidden;

            if (m_disableWhenHidden)
            {
                gameObject.SetActive(false);
            }
        }

        if (OnFinished != null)
        {
            OnFinished(m_state);
        }
    }

    void StartTransition()
    {
        // The object is activated first so it can animate after m_disableWhenHidden turned it off.
        // The target is read from m_state, so callers set the state before calling this.
        gameObject.SetActive(true);

        m_spring.target = m_state == SpringState.Showing ? ShowPosition : HidePosition;
        m_spring.enabled = true;
    }

    private void BindModalInstance(
        IScreenModalInstance screenModal)
    {
        // Registers this component as the screen modal's on and/or off transition, and only when
        // auto transition is enabled.
        if (m_doAutoTransition)
        {
            if (m_registerOnTransition)
            {
                screenModal.TransitionOnInterface = this;
            }

            if (m_registerOffTransition)
            {
                screenModal.TransitionOffInterface = this;
            }
        }
    }

    void Update()
    {
        if (m_state == SpringState.Hiding || m_state == SpringState.Showing)
        {
            // A transition whose spring is disabled, for example after the object was reactivated,
            // is started again here.
            if (!m_spring.enabled)
            {
                StartTransition();
            }
            else
            {
                // Squared distance to the target. The 1e-7 threshold is a distance of about 0.0003
                // units, at which point the spring is stopped and the finish is forced.
                float objDist = Vector3.SqrMagnitude(m_spring.target - transform.localPosition);

                if (objDist <= 0.0000001f)
                {
                    m_spring.enabled = false;
                    OnSpringFinished(m_spring);
                }
            }
        }
    }

    public void Show()
    {
        m_state = SpringState.Showing;
        StartTransition();
    }

    public void Hide()
    {
        m_state = SpringState.Hiding;
        StartTransition();
    }

    public void Toggle()
    {
        // Reverses the current direction, so a half-finished show becomes a hide from the current
        // position.
        if (m_state == SpringState.Hidden || m_state == SpringState.Hiding)
        {
            m_state = SpringState.Showing;
        }
        else if (m_state == SpringState.Shown || m_state == SpringState.Showing)
        {
            m_state = SpringState.Hiding;
        }

        StartTransition();
    }

    public void BeginTransition()
    {
        // Uses the same flip as Toggle, so each call through the transition interface turns
        // showing into hiding or the reverse.
        if (m_state == SpringState.Hidden || m_state == SpringState.Hiding)
        {
            m_state = SpringState.Showing;
        }
        else if (m_state == SpringState.Shown || m_state == SpringState.Showing)
        {
            m_state = SpringState.Hiding;
        }

        StartTransition();
    }

    public bool IsDone()
    {
        return m_state == SpringState.Hidden || m_state == SpringState.Shown;
    }
}
