/*
 * Turns an authored closed centre line and a list of gates, each given by left and right edge
 * points, into looped data for measuring progress. Setup runs once, from Awake. It first adds
 * smoothed midpoints where the line bends, then links the points into a ring with running
 * distances, and then finds where each gate crosses that ring. Each gate gets a position, a
 * distance along the loop, normals and a length to the next gate. Each step relies on the links
 * and total distance set by the step before it.
 */
using UnityEngine;
using System.Collections.Generic;


public class TrackProgressData : MonoBehaviour
{
	[System.Serializable]
	public class Point
	{
		public string m_id;
		public Vector3 m_position;
		public float m_distance;

		public Point m_prevPoint;
		public Point m_nextPoint;
	}

	[System.Serializable]
	public class Gate
	{
		public string m_id;
		public Vector3 m_left;
		public Vector3 m_right;

		/// <summary>
		/// Distance along the centre line where the gate crosses it. m_length is the distance from
		/// here to the next gate, wrapping around the loop.
		/// </summary>
		public float m_distance;
		public float m_length;

		public Vector3 m_position;

		public Point m_prevPoint;
		public Point m_nextPoint;

		public Vector3 m_normal;
		public Vector3 m_leftNormal;
		public Vector3 m_rightNormal;
		public Vector3 m_upVector;
	}

	const float c_checkDistance = 50.0f;
	/// <summary>
	/// Threshold on the dot product of two unit directions, about 0.8 degrees. Any bend sharper
	/// than that gets a midpoint inserted.
	/// </summary>
	const float c_curvatureTreshold = 0.9999f;

	[SerializeField]
	private string m_file = string.Empty;

	[SerializeField]
	public List<Gate> m_gates = new List<Gate>();

	[SerializeField]
	public List<Point> m_line = new List<Point>();

	[SerializeField]
	public float m_totalDistance = 0.0f;

	/// <summary>
	/// Makes Setup run only once, so m_line is not densified a second time.
	/// </summary>
	private bool m_setup = false;

	/// <summary>
	/// Returns the cross product of the along vector and (start minus third point), normalised. Its
	/// sign flips with the side of the line the third point lies on, and collinear points give a
	/// zero vector.
	/// </summary>
	public static Vector3 CalculateUpVector(Vector3 startPoint, Vector3 endPoint, Vector3 planarPointInFront)
	{
		Vector3 ahead = startPoint - planarPointInFront;
		Vector3 along = endPoint - startPoint;
		return Vector3.Cross(along, ahead).normalized;
	}

	public static Vector3 CalculateNormal(Vector3 startPoint, Vector3 endPoint, Vector3 planarPointInFront)
	{
		Vector3 vectorAlong = endPoint - startPoint;
		return CalculateNormal(vectorAlong, CalculateUpVector(startPoint, endPoint, planarPointInFront));
	}

	/// <summary>
	/// Returns a vector perpendicular to both the direction and the up vector. On a flat stretch it
	/// lies horizontally across the direction.
	/// </summary>
	public static Vector3 CalculateNormal(Vector3 AVector, Vector3 up)
	{
		return Vector3.Cross(AVector, up).normalized;
	}

	public void Setup()
	{
		if (m_setup)
		{
			return;
		}
		m_setup = true;
		// The new list reuses the original Point objects, so the links and distances written next
		// apply to them as well.
		m_line = DensifyAndSmoothPolyLine(m_line);
		m_totalDistance = RefreshPointsLinksAndRecalculateDistance(m_line);
		FindGatePositionsDistancesAndNormals(m_gates, m_line, m_totalDistance);
	}

	/// <summary>
	/// Expects a non-empty gate list and a centre line already linked into a ring. The last point's
	/// m_nextPoint must lead back to the first.
	/// </summary>
	private static void FindGatePositionsDistancesAndNormals(List<Gate> gates, List<Point> centerLine, float totalDistance)
	{
		for (int i = 0; i < gates.Count; i++)
		{
			Gate gate = gates[i];
			bool success = false;
			foreach (var point in centerLine)
			{
				Point s1StartPoint = point;
				Point s1EndPoint = point.m_nextPoint;
				Point crossPoint = null;
				// Tests each single segment of the centre line against the gate's left-right
				// segment.
				if (FindSectionsCrosspoint(gate.m_left, gate.m_right, s1StartPoint, s1EndPoint, ref crossPoint))
				{
					gate.m_position = crossPoint.m_position;
					gate.m_distance = crossPoint.m_distance;
					gate.m_nextPoint = s1EndPoint;
					gate.m_prevPoint = s1StartPoint;
					success = true;
					break;
				}
			}

			// When no segment crosses, retries with spans that skip one point. If that also fails,
			// the gate keeps its earlier position, distance and points.
			if (!success)
			{
				foreach (var point in centerLine)
				{
					Point s1StartPoint = point;
					Point s1EndPoint = point.m_nextPoint.m_nextPoint;
					Point crossPoint = null;
					if (FindSectionsCrosspoint(gate.m_left, gate.m_right, s1StartPoint, s1EndPoint, ref crossPoint))
					{
						gate.m_position = crossPoint.m_position;
						gate.m_distance = crossPoint.m_distance;
						gate.m_nextPoint = s1EndPoint;
						gate.m_prevPoint = s1StartPoint;
						success = true;
						break;
					}
				}
			}

			// Normals are built from this gate and the next one. The last gate pairs with the
			// first.
			Gate nextGate = gates[WrappedIndex(i + 1, gates.Count)];

			gate.m_leftNormal = CalculateNormal(nextGate.m_left, gate.m_left, nextGate.m_right);
			gate.m_rightNormal = CalculateNormal(gate.m_right, nextGate.m_right, gate.m_left);
			gate.m_upVector = CalculateUpVector(gate.m_left, gate.m_right, nextGate.m_left);

			// Lies across the gate's left-to-right edge, inside the plane set by the up vector.
			gate.m_normal = CalculateNormal(gate.m_right - gate.m_left, gate.m_upVector);

			// Example: with a total of 1000, a previous gate at 950 and this gate at 30, the
			// previous gate's length is 1000 + 30 - 950 = 80.
			if (i > 0)
			{
				if (gate.m_distance > gates[i - 1].m_distance)
				{
					gates[i - 1].m_length = gate.m_distance - gates[i - 1].m_distance;
				}
				else
				{
					gates[i - 1].m_length = totalDistance + gate.m_distance - gates[i - 1].m_distance;
				}
			}
		}


		// The loop above never sets the last gate's length, so it is set here against the first
		// gate, using the same wrap rule.
		if (gates[0].m_distance > gates[gates.Count - 1].m_distance)
		{
			gates[gates.Count - 1].m_length = gates[0].m_distance - gates[gates.Count - 1].m_distance;
		}
		else
		{
			gates[gates.Count - 1].m_length = totalDistance + gates[0].m_distance - gates[gates.Count - 1].m_distance;
		}
	}

	/// <summary>
	/// Runs three passes. Each pass recomputes gate data, then inserts a midpoint gate after any
	/// gate whose normal turns too far from the next one's. Each new id is its source gate's id
	/// plus a letter for the pass.
	/// </summary>
	private static List<Gate> DensifyGates(List<Gate> inputGates, List<Point> centerLine, float totalDistance)
	{
		List<Gate> result = inputGates;
		string[] markers = { "a", "b", "c", "d", "e", "f", "g" };
		for (int density = 0; density < 3; ++density)
		{
			FindGatePositionsDistancesAndNormals(result, centerLine, totalDistance);
			List<Gate> gatesNew = new List<Gate>();
			for (int i = 0; i < result.Count; ++i)
			{
				Gate point = result[i];
				gatesNew.Add(point);
				Gate nextPoint = result[WrappedIndex(i + 1, result.Count)];
				if (Vector3.Dot(point.m_normal, nextPoint.m_normal) < c_curvatureTreshold)
				{
					Gate midPoint = new Gate();
					midPoint.m_id = point.m_id + markers[density % markers.Length];
					Vector3 deltaVector = nextPoint.m_left - point.m_left;
					// Moving half the length along the normalised delta lands exactly halfway
					// between the two left edges.
					midPoint.m_left = point.m_left + deltaVector.normalized * (deltaVector.magnitude * 0.5f);
					deltaVector = nextPoint.m_right - point.m_right;
					midPoint.m_right = point.m_right + deltaVector.normalized * (deltaVector.magnitude * 0.5f);

					gatesNew.Add(midPoint);
				}

			}
			result = gatesNew;
		}

		return result;
	}

	/// <summary>
	/// Tests whether a gate segment crosses a centre-line segment, in the horizontal X and Z plane.
	/// On a hit, it creates crossPoint on the centre-line segment along with its distance along the
	/// line.
	/// </summary>
	private static bool FindSectionsCrosspoint(Vector3 sector1StartPoint, Vector3 sector1EndPoint, Point sector2StartPoint, Point sector2EndPoint, ref Point crossPoint)
	{
		// Y is dropped, so height differences never stop a crossing.
		Vector3 s1StartPoint = new Vector3(sector1StartPoint.x, 0.0f, sector1StartPoint.z);
		Vector3 s1EndPoint = new Vector3(sector1EndPoint.x, 0.0f, sector1EndPoint.z);
		Vector3 s2StartPoint = new Vector3(sector2StartPoint.m_position.x, 0.0f, sector2StartPoint.m_position.z);
		Vector3 s2EndPoint = new Vector3(sector2EndPoint.m_position.x, 0.0f, sector2EndPoint.m_position.z);

		Vector3 n1 = CalculateNormal(s1StartPoint, s1EndPoint, s2StartPoint);
		Vector3 n2 = CalculateNormal(s2StartPoint, s2EndPoint, s1StartPoint);

		Vector3 testVector11 = s1EndPoint - s2StartPoint;
		Vector3 testVector12 = s1EndPoint - s2EndPoint;

		float test11 = Vector3.Dot(n1.normalized, testVector11.normalized);
		float test12 = Vector3.Dot(n1.normalized, testVector12.normalized);

		float epsilon = float.Epsilon;

		if (test11 > epsilon && test12 > epsilon)
		{
			return false;
		}

		if (test11 < -epsilon && test12 < -epsilon)
		{
			return false;
		}

		Vector3 testVector21 = s2EndPoint - s1StartPoint;
		Vector3 testVector22 = s2EndPoint - s1EndPoint;

		float test21 = Vector3.Dot(n2.normalized, testVector21.normalized);
		float test22 = Vector3.Dot(n2.normalized, testVector22.normalized);

		if (test21 > epsilon && test22 > epsilon)
		{
			return false;
		}

		if (test21 < -epsilon && test22 < -epsilon)
		{
			return false;
		}

		//Calculate n1, n2
		//Calculate  float3 D1 = Gate.end–Gate.start, D2 = link.end–link.start
		//Calculate denominator:  (n1.dot(D2) – n2.dot(D1)) 
		//Calculate crossing-point along d1 = ((n1.d2 – n2.d1))/ (n1.d2 – n2.d1) (if determinant non-zero) (some literature may vary).
		//cross-point = d1 * D1

		Vector3 D2 = s2EndPoint - s2StartPoint;

		float top1 = Vector3.Dot(n1, s1StartPoint - s2StartPoint);

		float bottom1 = Vector3.Dot(n1, D2);

		//We might have a bottom1 near zero if it's perpendicular, but we've passed the tests earlier, so this shouldn't occur
		crossPoint = new Point();
		crossPoint.m_id = "crossPoint";
		// Uses the original positions rather than the flattened ones, so height is interpolated
		// too. For example, t = 0.25 on an 8-unit segment gives a point 2 units from its start.
		crossPoint.m_position = sector2StartPoint.m_position + (sector2EndPoint.m_position - sector2StartPoint.m_position).normalized * ((top1 / bottom1) * (sector2EndPoint.m_position - sector2StartPoint.m_position).magnitude);
		// The distance adds the 3D length from the segment start to the crossing.
		crossPoint.m_distance = sector2StartPoint.m_distance + (crossPoint.m_position - sector2StartPoint.m_position).magnitude;

		return true;
	}

	/// <summary>
	/// Links the points in list order and gives each one the running distance from the first point,
	/// then closes the ring. Example: segment lengths 3 and 4 plus a closing length of 5 give
	/// distances 0, 3 and 7, and a total of 12.
	/// </summary>
	private static float RefreshPointsLinksAndRecalculateDistance(List<Point> line)
	{
		float totalDistance = 0.0f;
		Point prevPoint = null;
		foreach (var point in line)
		{
			point.m_nextPoint = null;
			point.m_prevPoint = prevPoint;
			float pointDist = 0.0f;
			float deltaDist = 0.0f;
			if (prevPoint != null)
			{
				prevPoint.m_nextPoint = point;
				Vector3 d = prevPoint.m_position - point.m_position;
				deltaDist = d.magnitude;
				pointDist = prevPoint.m_distance + deltaDist;
			}
			point.m_distance = pointDist;
			prevPoint = point;
		}

		// Linking the last point back to the first makes the line a loop. The list must not be
		// empty.
		prevPoint.m_nextPoint = line[0];
		line[0].m_prevPoint = prevPoint;
		totalDistance = prevPoint.m_distance + (prevPoint.m_position - line[0].m_position).magnitude;

		return totalDistance;
	}

	/// <summary>
	/// Runs three passes. In each pass a Catmull-Rom midpoint is added after every point where the
	/// line bends, so the count can at most double per pass.
	/// </summary>
	private static List<Point> DensifyAndSmoothPolyLine(List<Point> input)
	{
		List<Point> result = new List<Point>(input);
		string[] markers = { "a", "b", "c", "d", "e", "f" };
		for (int density = 0; density < 3; ++density)
		{
			List<Point> polyline = new List<Point>();

			for (int i = 0; i < result.Count; ++i)
			{
				polyline.Add(result[i]);

				int p = WrappedIndex(i - 1, result.Count);
				int n = WrappedIndex(i + 1, result.Count);

				// Compares the direction from the previous point to point i with the direction
				// from the previous point to the next one. Nearly equal directions mean the line
				// runs almost straight here.
				if (Vector3.Dot((result[i].m_position - result[p].m_position).normalized, (result[n].m_position - result[p].m_position).normalized) < c_curvatureTreshold)
				{
					Point midPoint = new Point();
					midPoint.m_id = result[i].m_id + markers[density % markers.Length];
					// Places the midpoint halfway along the curve from point i to the next point,
					// using the neighbours on both sides as tangent guides.
					midPoint.m_position = CutMullRom(0.5f, result[p].m_position, result[i].m_position, result[n].m_position, result[WrappedIndex(n + 1, result.Count)].m_position);
					// This distance is provisional. Setup recomputes every distance afterwards.
					midPoint.m_distance = result[i].m_distance + 0.1f;

					polyline.Add(midPoint);
				}
			}
			result = polyline;
		}

		return result;
	}

	void Awake()
	{
		Setup();
	}

	/// <summary>
	/// Cubic Hermite curve from P1 to P2, with tangents at half the neighbour differences. At t =
	/// 0.5 it gives 0.5·P1 + 0.5·P2 + 0.125·(m0 − m1).
	/// </summary>
	public static Vector3 CutMullRom(float t, Vector3 P0, Vector3 P1, Vector3 P2, Vector3 P3)
	{
		float t2 = t * t;
		float t3 = t2 * t;

		Vector3 m0 = 0.5f * (P2 - P0);
		Vector3 m1 = 0.5f * (P3 - P1);

		float a = 2.0f * t3 - 3.0f * t2 + 1.0f;
		float b = -2.0f * t3 + 3.0f * t2;
		float c = t3 - 2.0f * t2 + t;
		float d = t3 - t2;

		return a * P1 + b * P2 + c * m0 + d * m1;
	}

	/// <summary>
	/// Maps an index onto 0..count-1 for ring access. Example: (-1, 5) gives 4 and (5, 5) gives 0.
	/// Count must be positive.
	/// </summary>
	public static int WrappedIndex(int index, int count)
	{
		if (index >= 0)
		{
			index = index % count;
		}
		else
		{
			index = count + index % count;
		}
		return index;
	}
}
