/*
 * Exposes two touch buttons' pressed state and lets callers show or hide the thumbstick and button
 * groups and place the thumbstick.
 */
using UnityEngine;

public class TempRaceInput : MonoBehaviour 
{
	public UITouchButton				ButtonA;
	public UITouchButton				ButtonB;

	public GameObject m_thumbstickRoot;
	public UISprite m_thumbstickSprite;
	
	public GameObject m_buttonstRoot;
	public UIAnchor m_ButtonsAnchor;

	public float m_thumbstickRadius = 50.0f;

	public bool ButtonADown
	{
		get
		{
			return ButtonA != null && ButtonA.IsPressed;
		}
	}
	
	public bool ButtonBDown
	{
		get
		{
			return ButtonB != null && ButtonB.IsPressed;
		}
	}
	
	public bool ShowThumbstick
	{
		set
		{
			if ( m_thumbstickRoot.gameObject.activeInHierarchy != value )
			{
				NGUITools.SetActive( m_thumbstickRoot.gameObject, value );
			}
		}
	}
	
	public bool ShowButtons
	{
		set
		{
			// Skips the call when already in the requested state; a missing buttons root is
			// ignored.
			if ( m_buttonstRoot != null && m_buttonstRoot.activeInHierarchy != value )
			{
				NGUITools.SetActive( m_buttonstRoot, value );
			}
		}
	}

	public void SwapButtons( UIAnchor.Side side )
	{
	}

	public void SetThumbstick( Vector2 center, Vector2 stickPosition )
	{
		m_thumbstickRoot.transform.localPosition = center;
		// Scales stickPosition by the radius: (1, 0) at radius 50 sets the knob 50 units right of
		// the root.
		m_thumbstickSprite.transform.localPosition = stickPosition * m_thumbstickRadius;
	}
}
