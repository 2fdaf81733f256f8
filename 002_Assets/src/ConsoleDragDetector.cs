/*
 * Tracks a single-pointer drag inside a screen rectangle given as fractions of the screen size. It
 * follows the first touch when there are touches and the mouse otherwise, and each touch frame it
 * counts the active touches and taps inside that area.
 */
using UnityEngine;
using System.ComponentModel;

public class ConsoleDragDetector : MonoBehaviour
{
	// Properties
	[DefaultValue(false)]
	public bool IsDragging { get; private set; }
	public Vector2 DragDelta { get; private set; }
	public int TouchesCount { get; private set; }
	public int TapsCount { get; private set; }

	// Fields
	[SerializeField]
	private Rect m_normalizedInputArea = new Rect(0,0,1,1);
	private Rect m_inputArea;
	private Vector2 m_mousePosition;

	// Methods

	void Update ()
	{
		// The area is rebuilt every frame so it follows screen resizes; the default (0,0,1,1)
		// covers the whole screen in pixels.
		m_inputArea.x = m_normalizedInputArea.x * Screen.width;
		m_inputArea.y = m_normalizedInputArea.y * Screen.height;
		m_inputArea.width = m_normalizedInputArea.width * Screen.width;
		m_inputArea.height = m_normalizedInputArea.height * Screen.height;

		// detect dragging
		if (Input.touchCount > 0)
		{
			// detect a single touch drag
			CheckDragging(Input.touches[0].position);

			// count combined taps and touches for all touches
			TouchesCount = 0;
			TapsCount = 0;
			for (int i = 0; i < Input.touchCount; ++i)
			{
				TouchPhase phase = Input.GetTouch(i).phase;
				// Ended and Canceled touches are skipped, so a lifted finger no longer counts.
				if (phase == TouchPhase.Began | phase == TouchPhase.Moved | phase == TouchPhase.Stationary)
				{
					if (m_inputArea.Contains(Input.GetTouch(i).position))
					{
						TouchesCount++;
						TapsCount += Input.GetTouch(i).tapCount;
					}
				}
			}
		}
		else
		{
			CheckDragging(Input.mousePosition);
		}
	}

	private void CheckDragging(Vector2 position)
	{
		bool inInputArea = m_inputArea.Contains(position);

		// detect dragging
		if (Input.GetMouseButton(0) && inInputArea)
		{
			if (IsDragging)
			{
				DragDelta = position - m_mousePosition;
			}
			else
			{
				// The first frame of a drag has no previous position, so its delta starts at zero.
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
