using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// The waypoint is the data item. Lenght defines distance from
/// the point, which is given by the gate structure.
/// This class is essential for spline calculations.
/// </summary>
[System.Serializable]
public class Waypoint
{
	[SerializeField]
	private Vector3 m_pos;           // Waypoint position

	[SerializeField]
	private float m_length;           // The length of the necessary line to draw a line
									  // in a gate. The direction is given by the parent normal.

	public Waypoint(float length, Vector3 pos)
	{
		m_pos = pos;
		m_length = length;
	}

	/// <summary>
	/// Line types of a spline
	/// </summary>
	public enum Type
	{
		/// <summary>
		/// The enum values double as indices into MarkupDataGate.m_waypoints, so reordering or
		/// inserting members changes which stored waypoint each type reads.
		/// </summary>
		LeftRacingLimit,
		RightRacingLimit,
		LeftTrackLimit,
		RightTrackLimit,
		RacingLine
	}

	public Vector3 Pos
	{
		get { return m_pos; }
	}

	public float Length
	{
		get { return m_length; }
	}
}

/// <summary>
/// A gate is a crossing point on the track. The way you device gates may depend
/// on the resolution you need, but we mainly work with curves and the gates just
/// mark some steady continuous spline position along the track.
/// </summary>
[System.Serializable]
public class MarkupDataGate
{
	[SerializeField]
	private Vector3 m_pos;                  // Gate position

	[SerializeField]
	private Vector3 m_normal = Vector3.zero;             // Gate normal

	/// <summary>
	/// Slots stay null until AddWaypoint fills them, and GetWaypoint hands back those null entries
	/// as they are.
	/// </summary>
	[SerializeField]
	public Waypoint[] m_waypoints = new Waypoint[5];          // Available splines from this point, indexed by Waypoint.Type

	[SerializeField]
	public List<int> m_linksFrom = new List<int>();    // Links that lead to this gate (... -> link -> gate)

	[SerializeField]
	public List<int> m_linksTo = new List<int>();      // Links that leave this gate (gate -> link -> ...)

	[SerializeField]
	private int m_brakeLineIndex = -1;                 // Defines which index this brake lines has. This index applies to the global
													   // array containing all the brake lines in the scene. -1 is a sentinel value
													   // to indicate that we don't have any link.


	public MarkupDataGate(Vector3 pos, Vector3 normal)
	{
		m_pos = pos;
		m_normal = normal;
	}

	public Vector3 Normal
	{
		get { return m_normal; }
		set { m_normal = value; }   // Needed only for initial setup.
	}

	public Vector3 Pos
	{
		get { return m_pos; }
		set { m_pos = value; }          // We need this only for initial setup.
	}


	/// <summary>
	/// Returns the brake line marker for this gate, useful for optimisation calculations
	/// </summary>
	/// <returns></returns>
	public AIBrakeLine GetBrakeLine()
	{
		// -1 means no brake line; it returns null without touching the singleton.
		if (m_brakeLineIndex == -1) { return null; }
		return MarkupData.It.GetBrakeLineByIndex(m_brakeLineIndex);
	}

	public void AddWaypoint(float lenght, int index)
	{
		// The position is fixed at creation from the current gate position and normal: pos
		// (0,0,0), normal (1,0,0) and length 2 give (2,0,0). Changing Pos or Normal later does not
		// move existing waypoints.
		m_waypoints[index] = new Waypoint(lenght, m_pos + Normal * lenght);
	}

	public Waypoint GetWaypoint(Waypoint.Type type)
	{
		return GetWaypoint((int)type);
	}

	public Waypoint GetWaypoint(int index)
	{
		DebugUtils.Assert(m_waypoints != null, "GetWaypoint: m_waypoints is NULL!");
		DebugUtils.Assert(m_linksFrom != null, "GetWaypoint: m_linksFrom is NULL!");
		DebugUtils.Assert(m_linksTo != null, "GetWaypoint: m_linksTo is NULL!");

		if (index >= m_waypoints.Length)
		{
			DebugUtils.Assert(string.Format("GetWaypoint: Out of bounds! Index={0} Count={1}", index, m_waypoints.Length));
		}
		return m_waypoints[index];
	}

	public int GetNumWaypoints()
	{
		return m_waypoints.Length;
	}

	public Link GetFromLink()
	{
		// Only the first incoming link is used; an empty list throws.
		return MarkupData.It.GetLink(m_linksFrom[0]);
	}

	public Link GetToLink()
	{
		return MarkupData.It.GetLink(m_linksTo[0]);
	}


	/// <summary>
	/// Set a reference to a brake line marker.
	/// </summary>
	public void SetBrakeLineIndex(int brakeLineIndex)
	{
		m_brakeLineIndex = brakeLineIndex;
	}

}
