/*
 * Reads touch and mouse input each frame into properties that other components poll. Two moving
 * fingers drive IsZooming and ZoomAmount, a single touch or the mouse drives IsDragging and
 * DragDelta, and touches inside the input area are counted with their taps. Input over an NGUI
 * element is skipped entirely, so the previous values stay in place. The input area is a
 * normalized rect scaled to screen pixels.
 */
using UnityEngine;
using System.ComponentModel;

public class PinchZoom : MonoBehaviour
{
    [SerializeField]
    private Rect m_normalizedInputArea = new Rect(0.0f, 0.0f, 1.0f, 1.0f);

    [SerializeField]
    private float m_thresholdToZoom = 1.0f;

    [DefaultValue(false)]
    public bool IsDragging { get; private set; }
    [DefaultValue(false)]
    public bool IsZooming { get; private set; }

    [DefaultValue(0)]
    public float ZoomAmount { get; private set; }

    public Vector2 DragDelta { get; private set; }
    public int TouchesCount { get; private set; }
    public int TapsCount { get; private set; }

    private Vector2 m_mousePosition;

    private Rect m_inputArea;
    private float m_previousZoomDelta;

	void Start()
	{
		m_inputArea.x = m_normalizedInputArea.x * Screen.width;
		m_inputArea.y = m_normalizedInputArea.y * Screen.height;
		m_inputArea.width = m_normalizedInputArea.width * Screen.width;
		m_inputArea.height = m_normalizedInputArea.height * Screen.height;
	}

    void Update()
    {
        // Recomputed each frame so that changes in resolution or orientation are picked up.
        m_inputArea.x = m_normalizedInputArea.x * Screen.width;
        m_inputArea.y = m_normalizedInputArea.y * Screen.height;
        m_inputArea.width = m_normalizedInputArea.width * Screen.width;
        m_inputArea.height = m_normalizedInputArea.height * Screen.height;

        if (!Utilities.IsTouchingNGUIElement())
        {
            if (Input.touchCount > 0)
            {
                if (Input.touchCount == 2 && Input.touches[0].phase == TouchPhase.Moved && Input.touches[1].phase == TouchPhase.Moved)
                {
                    // Calculate the zoom
                    float delta = (Input.touches[0].position - Input.touches[1].position).magnitude;

                    // ZoomAmount is the change in finger distance since the last frame: 300 then
                    // 310 px gives 10 (spreading), and 310 then 300 gives -10. The first frame
                    // over the threshold only starts zooming, with 0, so a jump against a distance
                    // left over from an earlier gesture is not reported.
                    if (Mathf.Abs(m_previousZoomDelta - delta) > m_thresholdToZoom)
                    {
                        if (IsZooming)
                        {
                            ZoomAmount = delta - m_previousZoomDelta;
                        }
                        else
                        {
                            ZoomAmount = 0.0f;
                            IsZooming = true;
                        }
                    }
                    else
                    {
                        // ZoomAmount keeps its last value when zooming stops; readers need
                        // IsZooming to tell whether it is current.
                        IsZooming = false;
                    }

                    m_previousZoomDelta = delta;
                }
                else
                {
                    IsZooming = false;
                }

                // With one touch, or three or more, the first touch is used for dragging; two
                // touches end any drag.
                if (Input.touchCount != 2)
                {
                    CheckDragging(Input.touches[0].position);
                }
                else
                {
                    IsDragging = false;
                    DragDelta = Vector2.zero;
                }

                // Taps
                TouchesCount = 0;
                TapsCount = 0;
                for (int i = 0; i < Input.touchCount; i++)
                {
                    TouchPhase phase = Input.GetTouch(i).phase;

                    if (phase == TouchPhase.Began || phase == TouchPhase.Moved || phase == TouchPhase.Stationary)
                    {
                        if (m_inputArea.Contains(Input.GetTouch(i).position))
                        {
                            ++TouchesCount;
                            TapsCount += Input.GetTouch(i).tapCount;
                        }
                    }
                }
            }
            else
            {
                // Without touches the mouse drives dragging, and the touch and tap counts keep
                // their last values.
                CheckDragging(Input.mousePosition);
            }
        }
    }

    // Works with mouse and single touches
    private void CheckDragging(Vector2 position)
    {
        bool insideCamera = m_inputArea.Contains(position);

        // Needs both the left mouse button and a position inside the area. The first such frame
        // reports zero delta, and later frames report the movement since the previous one, e.g.
        // (100,200) to (110,195) gives (10,-5).
        if (Input.GetMouseButton(0) && insideCamera)
        {
            if (IsDragging)
            {
                DragDelta = position - m_mousePosition;
            }
            else
            {
                IsDragging = true;
                DragDelta = Vector2.zero;
            }
            m_mousePosition = position;
        }
        else
        {
            IsDragging = false;
            DragDelta = Vector2.zero;
        }
    }
}
