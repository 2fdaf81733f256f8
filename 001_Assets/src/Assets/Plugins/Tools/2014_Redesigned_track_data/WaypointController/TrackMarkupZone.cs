/*
 * Marks a stretch of track between two spline keyframes. The serializer sorts zones by the start
 * keyframe's Distance and stores both distances as the zone's bounds.
 */
using UnityEngine;


public class TrackMarkupZone : MonoBehaviour
{
	[SerializeField]
	private SplineKeyframe	m_startFrame;

	[SerializeField]
	private SplineKeyframe	m_endFrame;

    [SerializeField]
    private bool m_alwaysTrigger;

    public SplineKeyframe Start
	{
		get
		{
			return m_startFrame;
		}
		set
		{
			m_startFrame = value;
		}
	}

	public SplineKeyframe End
	{
		get
		{
			return m_endFrame;
		}
		set
		{
			m_endFrame = value;
		}
	}

    public bool AlwaysTrigger
    {
        get
        {
            return m_alwaysTrigger;
        }
        set
        {
            m_alwaysTrigger = value;
        }
    }
}
