/*
 * An editor-placed circle whose radius, type and penalty settings are copied into a
 * TrackCornerCircle by the corner markup serializer. When it is selected, it draws a translucent
 * green wire sphere of that radius.
 */
using Shared.Race;
using UnityEngine;


public class TrackMarkupCircle : MonoBehaviour
{	
	[SerializeField]
	private TrackCornerCircle.CircleType m_circleType;

    [SerializeField]
    private bool m_surfacePenaltyWillStack;

    [SerializeField]
    private int m_numWarningsBeforePenalty;

    [SerializeField]
    private float m_radius = 1f;

    [SerializeField]
    private float m_surfacePenaltyLength = 1f;

	/// <summary>
	/// The same value sizes the gizmo sphere and is written out as the circle's radius.
	/// </summary>
	public float Radius
	{
		get
		{
			return m_radius;
		}
		set
		{
			m_radius = value;
		}
	}

	public TrackCornerCircle.CircleType CircleType
	{
		get
		{
			return m_circleType;
		}
	}

    public float SurfacePenaltyLength {
        get {
            return m_surfacePenaltyLength;
        }
        set {
            m_surfacePenaltyLength = value;
        }
    }

    public bool SurfacePenaltyWillStack {
        get {
            return m_surfacePenaltyWillStack;
        }
        set {
            m_surfacePenaltyWillStack = value;
        }
    }

    public int NumWarningsBeforePenalty {
        get {
            return m_numWarningsBeforePenalty;
        }
        set {
            m_numWarningsBeforePenalty = value;
        }
    }


	void OnDrawGizmosSelected()
	{		
		var col = Color.green;
		col.a = 0.3f;
		// The previous gizmo colour is saved and restored so that gizmos drawn later are not
		// tinted.
		var oldColor = Gizmos.color;
		Gizmos.color = col;
		Gizmos.DrawWireSphere(transform.position, m_radius);
		Gizmos.color = oldColor;
	}
}
