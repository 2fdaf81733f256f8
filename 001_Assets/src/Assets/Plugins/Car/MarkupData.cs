using UnityEngine;


/// <summary>
/// DataLink represents a connection between two gates. Links
/// contain information about the path between gates.
/// </summary>
[System.Serializable]
public class Link
{
	/// <summary>
	/// Construct a Link
	/// </summary>
	/// <param name="id">Unique ID</param>
	/// <param name="fromGateIdx">Index to the arriving gate</param>
	/// <param name="toGateIdx">Index to the departure gate</param>
	public Link(uint id, int fromGateIdx, int toGateIdx)
	{
		// Indices must be set before CalculateRadius, which reads both gates through
		// MarkupData.It, so the singleton has to be assigned and hold gates at these indices
		// before any Link is built.
		m_fromGateIdx = fromGateIdx;
		m_toGateIdx = toGateIdx;
		m_id = id;
		// The radius is computed once and serialized; moving gates or changing their normals later
		// does not update it.
		m_radius = CalculateRadius();
	}

	/// <summary>
	/// Returns the parent node of this gate (implies gate -> link -> gate)
	/// </summary>
	public MarkupDataGate ToGate
	{
		// Resolved through the singleton on every access, so the indices only mean something while
		// MarkupData.It is the instance that owns this link.
		get { return MarkupData.It.GetGate(m_toGateIdx); }
	}

	/// <summary>
	/// Index to the same data in the array where this item is stored 
	/// </summary>
	public int ToGateIndex
	{
		get { return m_toGateIdx; }
	}

	/// <summary>
	/// Returns the parent node of this gate (implies gate -> link -> gate)
	/// </summary>
	public MarkupDataGate FromGate
	{
		get { return MarkupData.It.GetGate(m_fromGateIdx); }
	}


	/// <summary>
	/// Index to the same data in the array where this item is stored 
	/// </summary>
	public int FromGateIndex
	{
		get { return m_fromGateIdx; }
	}

	/// <summary>
	/// Get the link that takes us to the next gate.
	/// </summary>
	public Link GetNextLink()
	{
		// Only the first outgoing link of the next gate is followed; any further entries in its
		// list are never reached this way.
		return ToGate.GetToLink();
	}


	/// <summary>
	/// Get the link that we arrived from
	/// </summary>
	public Link GetPrevLink()
	{
		return FromGate.GetFromLink();
	}


	/// <summary>
	/// Returns the angle between this link and another one (pass as a param).
	/// This data can be used to determine the curviture of the track on a given point
	/// </summary>
	/// <param name="nextLink">The node's succesor (all nodes have only one.)</param>
	/// <param name="type">The track marking type. Mostly used with racing line types.</param>
	public float GetAngle(Link nextLink, Waypoint.Type type)
	{
		// Vector3.Angle is unsigned degrees in [0, 180], so left and right bends give the same
		// value; segments along (1,0,0) and (0,0,1) give 90. Height differences count too.
		Vector3 vector1 = this.ToGate.GetWaypoint(type).Pos - this.FromGate.GetWaypoint(type).Pos;
		Vector3 vector2 = nextLink.ToGate.GetWaypoint(type).Pos - nextLink.FromGate.GetWaypoint(type).Pos;

		float ang = Vector3.Angle(vector1, vector2);
		return ang;
	}


	/// <summary>
	/// Returns the length of the way from this gate to the next one
	/// </summary>
	public float GetLength()
	{
		float x = (this.ToGate.GetWaypoint(Waypoint.Type.RacingLine).Pos - this.FromGate.GetWaypoint(Waypoint.Type.RacingLine).Pos).magnitude;
		return x;
	}

	/// <summary>
	/// Returns the 2D length of the way from this gate to the next one
	/// </summary>
	public float GetLength2D()
	{
		var vector = ToGate.GetWaypoint(Waypoint.Type.RacingLine).Pos - this.FromGate.GetWaypoint(Waypoint.Type.RacingLine).Pos;
		var vector2D = MathUtils.GetMagnitude2D(vector);
		return vector2D;
	}

	/// <summary>
	/// The unique ID to describe this link
	/// </summary>
	public uint Id
	{
		get { return m_id; }
	}


	/// <summary>
	/// This function returns the smallest radius. This is used to determine a safe
	/// speed when racing. 
	/// </summary>
	public float GetRadius()
	{
		return m_radius;
	}


	#region PrivateData
	[SerializeField]
	private uint m_id;                          // Unique ID to reference this link.
	
	[SerializeField]
	private float m_radius;                     // Radiues in the closest point, in a two dimensional world ( doesn't include Y axis )

	[SerializeField]
	private int m_toGateIdx = -1;            // Pointer to the parent (markup gate)

	[SerializeField]
	private int m_fromGateIdx = -1;            // Pointer to the parent (markup gate)
	#endregion

	/// <summary>
	/// Calculate the radius. It's like triangulation, except there are also parallel lines, which
	/// we calculate differently - max float.
	/// </summary>
	/// <returns></returns>
	private float CalculateRadius()
	{
		var type = Waypoint.Type.RacingLine;
		Vector3 poi;
		float toi1;
		float toi2;
		Vector3 p1 = this.FromGate.GetWaypoint(type).Pos;
		Vector3 p2 = this.ToGate.GetWaypoint(type).Pos;
		Vector3 d1 = this.FromGate.Normal;
		Vector3 d2 = this.ToGate.Normal;
		// Each gate's normal is used as a line through its racing-line point, and the two lines
		// are intersected in 2D.
		var result = MathUtils.lineLineIntersect2D(out poi, out toi1, out toi2, ref p1, ref d1, ref p2, ref d2);

		switch (result)
		{
			case MathUtils.IntersectionType.COINCIDENT:
			case MathUtils.IntersectionType.PARALLEL:
				// Lines that never meet are treated as a straight section with an effectively
				// infinite radius.
				return float.MaxValue;

			default:
				return Mathf.Min(Mathf.Abs(toi1), Mathf.Abs(toi2));
		}
	}

	/// <summary>
	/// Returns the racing line vector from the from-gate to the to-gate.
	/// </summary>
	/// <returns></returns>
	public Vector3 GetDirection()
	{
		var deltaVec = ToGate.GetWaypoint(Waypoint.Type.RacingLine).Pos - FromGate.GetWaypoint(Waypoint.Type.RacingLine).Pos;
		return deltaVec;
	}

	/// <summary>
	/// Returns the normalised vector
	/// </summary>
	/// <returns></returns>
	public Vector3 GetNormalisedDirection()
	{
		return GetDirection().normalized;
	}
}


/// <summary>
/// This data represents our track spline needed by AI racers or Racing line in general.
/// For racing line implies: Link -> gate -> link ... We get a spline that consists of gates
/// and the links in between them. Gates are only guides (so racer can get to the next link),
/// The actual spline are in the links.
/// 
/// Implementation terms:
/// - Gate: Points on the racing track or around it. You cannot traverse the track on
///	        gate positions, so there are links to do that. However gates are reference
///         positions for links.
/// - Link: A spline function between gates. Between the gates are possibly arbitrary
///         number of points the racer should traverse. Each link has some importance
///         data, due to optimisations for braking and so, which is later calculated.
/// </summary>
public class MarkupData : CustomizableDebugObject
{
	/// <summary>
	/// Returns a gate in index range.
	/// </summary>
	/// <param name="index"></param>
	/// <returns></returns>
	public MarkupDataGate GetGate(int index)
	{
		return m_gates[index];
	}

	/// <summary>
	/// Returns a link in index range.
	/// </summary>
	/// <param name="index"></param>
	/// <returns></returns>
	public Link GetLink(int index)
	{
		return m_links[index];
	}


	/// <summary>
	/// Reurns true of we contain any gates
	/// </summary>
	/// <returns></returns>
	public bool IsValid()
	{
		// Gates without links still count as invalid.
		bool b = m_gates != null && m_gates.Length > 0 && m_links != null && m_links.Length > 0;
		return b;
	}

	/// <summary>
	/// Array containing data about all the links. Access the gate ID we're interested in
	/// to acquire the corresponding index to this array. 
	/// </summary>
	[HideInInspector][SerializeField]
	private Link[] m_links;


	/// <summary>
	/// Array containing data about all the gates. The index to the
	/// gate can be retrieved via some ID.
	/// </summary>
	[SerializeField][HideInInspector]
	private MarkupDataGate[] m_gates;


	#region Data
	[SerializeField]
	private bool m_useBreakLines;   // Should the AI racer use some general braking lines, or use some
									// more computation intensive curvature calculations to determine how
									// quickly to enter a given corner.

	[SerializeField]
	private AIBrakeLine[] m_brakeLines;
	#endregion

	/// <summary>
	/// Contains the original docs at the date of
	/// version as noted in the metadata
	/// </summary>
	[SerializeField]
	private string m_file = string.Empty;


	#region PubData
	public MarkupData()
	{ }

	/// <summary>
	/// Singleton instance.
	/// </summary>
	private static MarkupData s_instance = null;

	/// <summary>
	/// Returns the singleton instance.
	/// </summary>
	public static MarkupData It
	{
		// Null until some instance runs Awake or OnDrawGizmos; with several instances, the last
		// Awake wins.
		get { return s_instance; }
	}
	#endregion


	/// <summary>
	/// Returns the brake line with the given index.
	/// </summary>
	public AIBrakeLine GetBrakeLineByIndex(int index)
	{
		DebugUtils.Assert((index >= 0) && (index < m_brakeLines.Length), "Error: Index " + index + " is out of range <0, " + m_brakeLines.Length + ").");
		return m_brakeLines[index];
	}


	/// <summary>
	/// Returns the brake line information sought by ID.
	/// </summary>
	public AIBrakeLine GetBrakeLineById(int id)
	{
		// Linear search that returns the first match when IDs repeat, and null when none match.
		for (int i = 0; i < m_brakeLines.Length; ++i)
		{
			if (m_brakeLines[i].Id == id)
			{
				return m_brakeLines[i];
			}
		}
		return null;
	}


	/// <summary>
	/// Data rendering code
	/// </summary>
	void OnDrawGizmos()
	{
		// Gizmos can be drawn in the editor before Awake has run, and the Link accessors below
		// need the singleton, so it is taken here as well.
		if (s_instance == null)
		{
			s_instance = this;
		}

		if (!DrawGizmos)
		{
			return;
		}

		// One colour per waypoint index. With the five Waypoint.Type slots, 0–1 (racing limits)
		// are yellow, 2–3 (track limits) are green and 4 (racing line) is red. Gray is reached
		// only by a sixth slot.
		Color[] colors = { Color.yellow, Color.yellow, Color.green, Color.green, Color.red, Color.gray };

		if (m_links != null)
		{
			foreach (var l in m_links)
			{
				var fromGate = l.FromGate;
				var toGate = l.ToGate;

				if (fromGate.m_waypoints != null && toGate.m_waypoints != null)
				{
					// Only as many lanes are drawn as both gates have.
					for (int i = 0; i < fromGate.GetNumWaypoints() && i < toGate.GetNumWaypoints(); i++)
					{
						Gizmos.color = colors[i % colors.Length];
						var start = fromGate.GetWaypoint(i).Pos;
						Gizmos.DrawLine(start, toGate.GetWaypoint(i).Pos);
						Gizmos.DrawWireCube(start, Vector3.one * 0.1f);
						Gizmos.DrawLine(start, start + fromGate.Normal);
					}
				}
			}
		}

	}


	/// <summary>
	/// Returns the links in the scene
	/// </summary>
	public Link[] Links
	{
		get { return m_links; }
	}


	/// <summary>
	/// Inits the singleton
	/// </summary>
	void Awake()
	{
		s_instance = this;
	}
}
