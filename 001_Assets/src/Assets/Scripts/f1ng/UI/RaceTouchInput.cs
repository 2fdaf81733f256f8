using UnityEngine;

/// <summary>
/// Tracks one steering touch by fingerId and flags whether another touch is holding an action.
/// </summary>
public class RaceTouchInput : MonoBehaviour 
{
	private bool m_actionDown = false;
	/// <summary>
	/// The normalized zone spans x 0.25 to 1.0, the right three quarters of the screen. At 1920 px
	/// wide that is x 480 to 1920.
	/// </summary>
	[SerializeField]
	private Rect m_steeringNormalizedArea = new Rect(.25f, 0f, .75f, 1f);

	public Touch? DrivingTouch
	{
		get{return m_drivingTouch;}
	}
	public bool ActionDown
	{
		get{return m_actionDown;}
	}
	/// <summary>
	/// Returns the steering touch's screen position, or defaultValue when there is none. It also
	/// updates touch tracking, just as TouchPointScaledOffset does.
	/// </summary>
	public Vector2 TouchPointRaw(Vector2 defaultValue)
	{
		bool activeTouchExists;
		bool newThumbDatum;
		Vector2 touchRawPosition = TouchPointScaledOffset(Vector2.one, false, out activeTouchExists, out newThumbDatum);
		if (!activeTouchExists)
		{
			touchRawPosition = defaultValue;
		}
		return touchRawPosition;
	}


    public Vector2 TouchPointScaledOffset(Vector2 inputScale, out bool activeTouchExists, out bool newThumbDatum)
    {
        return TouchPointScaledOffset(inputScale, true, out activeTouchExists, out newThumbDatum);
    }

    private bool m_lefthanded = false;
    
    /// <summary>
    /// Iterates through ALL active touches for up to three things:
    /// 1: If there is an active driving finger, it is captured as being the thumb datum
    /// 2: If there is an active driving finger, its location is returned as Vector2 locationScaled
    /// 3: If there is no active driving finger and the game isn't being unpaused, capture the thumb datum as above.
    /// 4: If the touch for the steering is properly removed, AND either there is/is not any touches in the upper right, "button-touch", an action is triggered.
    /// </summary>
    /// <param name="inputScale">If passed in, the driving-drag will be scaled</param>
    private Vector2 TouchPointScaledOffset(Vector2 inputScale, bool useThumbDatum, out bool activeTouchExists, out bool newThumbDatum)
    {
        Vector2 locationScaled = Vector3.zero;
        newThumbDatum = false;
        m_actionDown = false;
        Rect drivingZone = new Rect();
        drivingZone.x = m_steeringNormalizedArea.x * Screen.width;
        drivingZone.width = m_steeringNormalizedArea.width * Screen.width;
        drivingZone.y = m_steeringNormalizedArea.y * Screen.height;
        drivingZone.height = m_steeringNormalizedArea.height * Screen.height;

        // Touch is a struct snapshot, so the stored touch is refreshed by fingerId on each call.
        // If that finger is gone, the steering touch is dropped.
        if (m_drivingTouch != null)
        {
            int fingerId = m_drivingTouch.Value.fingerId;
            m_drivingTouch = null;
			for (int i = 0; i < Input.touchCount; ++i)
			{
                Touch touch = Input.GetTouch(i);
				if(touch.fingerId == fingerId)
				{
                    m_drivingTouch = Input.GetTouch(i);
                    locationScaled = Input.GetTouch(i).position;
				}
				else
				{
                    // Every other live touch outside the zone overwrites m_actionDown, so the last
                    // one in the list decides.
                    m_actionDown = (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled && !drivingZone.Contains(touch.position));
				}
			}
		}
		else
		{
			bool activeTouchAlreadyExists = false;
			for(int i = 0; i < Input.touchCount; ++i)
			{
                Touch touch = Input.GetTouch(i);
				if(drivingZone.Contains(touch.position))
				{
                    // Only a touch that begins inside the zone can start steering, and only the
                    // first such touch in a call.
                    if (touch.phase == TouchPhase.Began && !activeTouchAlreadyExists)
                    {
                        m_drivingTouch = Input.GetTouch(i);
                        // Every time we make a new thumb datum we need to keep track of it so we can make
                        // the future locations scaled properly.
                        m_thumbDatum = m_drivingTouch.Value.position;
                        newThumbDatum = true;
                        locationScaled = Input.GetTouch(i).position;
                        activeTouchAlreadyExists = true;
                    }
				}
				else
				{
                    m_actionDown = (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled);
				}
			}
		}

        activeTouchExists = (m_drivingTouch != null);
        
		//NOTE - If you pass in a Vector2.one for the scale, the result will be that you will get the
		//raw input coordinates as distance traveled from the initial touch datum.
        Vector2 touchDatum = useThumbDatum ? m_thumbDatum : Vector2.zero;
        // Scales the offset from the datum: datum (100,200), touch (150,200) and scale (2,1) give
        // (200,200). With Vector2.one the position is returned unchanged.
        if(inputScale != Vector2.one)
        {
            locationScaled = Vector2.Scale(locationScaled - touchDatum, inputScale) + touchDatum;
        }

        return locationScaled;
    }
    private Touch? m_drivingTouch = null;
    private Vector2 m_thumbDatum = Vector2.zero;

    void Update()
    {
        // Left-handed mode moves the zone to x 0 to 0.75, and the width stays 0.75.
        if(m_lefthanded != UserProfile.IsLeftHanded)
        {
            m_lefthanded = UserProfile.IsLeftHanded;
            Debug.Log("Change leftines to:" + m_lefthanded);
            if(m_lefthanded)
            {
                m_steeringNormalizedArea.x = 0;
            }
            else
            {
                m_steeringNormalizedArea.x = .25f;
            }
        }
    }
}
