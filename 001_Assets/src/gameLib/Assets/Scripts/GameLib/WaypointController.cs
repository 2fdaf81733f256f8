using System.Collections.Generic;
using UnityEngine;


/*!	\brief Defines a set of waypoints used to track positions on the track
 * 
 * 
 */
public class WaypointController : MonoBehaviour
{
	/// <summary>	Struct used to represent the waypoints a splined way	</summary>
    public class SplineNode
	{
		public const int NUM_SUB_DISTANCES = 10;
		
		private TrackProgressData.Gate m_gate;
		/// <summary>
		/// Added to the gate's distance so the wrap copies of gates sit before 0 or past the track
		/// length.
		/// </summary>
		private float m_distanceOffset;
		
		public SplineNode( TrackProgressData.Gate gate )
		{
			m_gate = gate;
		}
		
		public SplineNode( TrackProgressData.Gate gate, float distanceOffset )
		{
			m_gate = gate;
			m_distanceOffset = distanceOffset;
		}
		
		public Vector3 Point
		{
			get
			{
				return m_gate != null ? m_gate.m_position : Vector3.zero;
			}
		}
		
		public float Distance
		{
			get
			{
				return m_gate != null ? m_gate.m_distance + m_distanceOffset : 0.0f;
			}
		}
		
		public Vector3 Normal
		{
			get
			{
				return m_gate != null ? m_gate.m_normal : Vector3.forward;
			}
		}
		
		public TrackProgressData.Gate Gate
		{
			get { return m_gate; }
		}
	}

	
	[ SerializeField ] private	bool m_drawGizmos = false;
	
	[ SerializeField ]private	TrackProgressData			m_progressData;
	private	PolyLine					m_polyLine;
	[ SerializeField ]private	int							m_editorIterations = 500;

	private List<int> m_containingSectors = new List<int>();
	/// <summary>
	/// Layout for N gates: [gate N-1 at -total][gates 0..N-1][gate 0 at +total][gate 1 at +total].
	/// That is N+3 nodes, with gate k at node k+1.
	/// </summary>
	private List< SplineNode >	m_splineNodes = new List< SplineNode >();
	
	public TrackProgressData ProgressData
	{
		get
		{
			if( m_progressData == null )
			{
				// Assigning through the setter runs Setup and rebuilds the spline.
				ProgressData = FindObjectOfType( typeof( TrackProgressData ) ) as TrackProgressData;
				
				// We should not be without progress data within the waypoints
				// let's assert to make sure!
				if( m_progressData == null )
				{
					DebugUtils.Assert( "Cannot find Progress data for waypoint controller", true );
				}
			}
			return m_progressData;
		}
		
		set
		{
			// Reassigning the same data does not rebuild.
			if( m_progressData != value )
			{
				m_progressData = value;
				if( m_progressData != null )
				{
					m_progressData.Setup();

					CreateSpline();

					if( SplineValid )
					{
						// Node 1 holds gate 0.
						transform.position = m_splineNodes[ 1 ].Point;
					}
				}
			}
		}			
	}
	
	public bool SplineValid
	{
		// CreateSpline needs more than 4 gates, so any built spline has at least 8 nodes.
		get { return m_splineNodes.Count > 3; }
	}

	public int NodeCount
	{
		get
		{
			if( SplineValid )
			{
				// This is the number of real gates, without the three padding nodes.
				return m_splineNodes.Count - 3;
			}
			return 0;
		}
	}
	
	public float SplineLength
	{
		get
		{
			if( ProgressData != null )
			{
				return ProgressData.m_totalDistance;
			}
			return 0.0f;
		}
	}
	
	public PolyLine CenterLine
	{
		get 
		{
			if( m_polyLine == null )
			{
				// get or add Polyline for centre drawing
				m_polyLine = gameObject.GetComponent< PolyLine >() ?? gameObject.AddComponent< PolyLine >();
			}
			return m_polyLine;
		}
	}
	
	public void CreateSpline()
	{
		// Cleared even when no data is found, which leaves SplineValid false.
		m_splineNodes.Clear();
		
		int splineNodeCount = 0;
        if ( ProgressData != null && ProgressData.m_gates != null && ProgressData.m_gates.Count > 4 )
        {
            splineNodeCount = ProgressData.m_gates.Count;
			// Example: total 1000 with the last gate at 950 puts node 0 at -50.
			AddSplinePoint( ProgressData.m_gates[ splineNodeCount - 1 ], -ProgressData.m_totalDistance );
			for( int gateIndex = 0; gateIndex < splineNodeCount; gateIndex++ )
			{
				AddSplinePoint( ProgressData.m_gates[ gateIndex ] );
			}
			// These copies let the last gate's segment and index + 1 lookups stay in range without
			// wrapping.
			AddSplinePoint( ProgressData.m_gates[ 0 ], ProgressData.m_totalDistance );
			AddSplinePoint( ProgressData.m_gates[ 1 ], ProgressData.m_totalDistance );

			Debug.Log("Waipoint controller: Create Spline" );

			CenterLine.Clear();
			CenterLine.BuildLine( ProgressData );
		}
	}
	
	private void AddSplinePoint( TrackProgressData.Gate gate, float distanceOffset )
	{
		m_splineNodes.Add( new SplineNode( gate, distanceOffset ) );
	}
	
	private void AddSplinePoint( TrackProgressData.Gate gate )
	{
		m_splineNodes.Add( new SplineNode( gate ) );
	}
		
	public bool FindNearestPoint( int previousFirstPoint,
								  Vector3 point,
								  out int newFirstPoint,
								  out Vector3 bestSplinePoint,
								  out float bestTValue )
	{
		float pointDistance = 0.0f;
		return FindNearestPoint( previousFirstPoint,
								 point,
								 out newFirstPoint,
								 out bestSplinePoint,
								 out bestTValue,
								 out pointDistance ); 
	}
	
	public bool FindNearestPoint( int previousFirstPoint,
								  Vector3 point,
								  out int newFirstPoint,
								  out Vector3 bestSplinePoint,
								  out float bestTValue,
								  out float distance )
	{
		Vector3 prevGatePoint = Vector3.zero;
		Vector3 nextGatePoint = Vector3.zero;
		return FindNearestPoint( previousFirstPoint,
								 point,
								 out newFirstPoint,
								 out bestSplinePoint,
								 out bestTValue,
								 out distance,
								 out prevGatePoint,
								 out nextGatePoint );
	}
	
	public bool FindNearestPoint( int previousFirstPoint,
								  Vector3 point,
								  out int newFirstPoint,
								  out Vector3 bestSplinePoint,
								  out float bestTValue,
								  out float pointDistance,
								  out Vector3 prevGatePoint,
								  out Vector3 nextGatePoint )
	{
		// Stays true only when the forward walk finds a segment containing the point; after a full
		// unsuccessful lap it becomes false.
		bool speedCheated = true;
		m_containingSectors.Clear();
        newFirstPoint = previousFirstPoint;
		int checkedSectors = 0;
		
		// Walks forward at most NodeCount segments from previousFirstPoint, stopping at the first
		// one whose side limits contain the point.
		for( /* */; checkedSectors < NodeCount; checkedSectors++ )
		{
			// check going forward first. This is why we set the start point
			// one in front of the previous first point so we check forward first
			KeyValuePair< bool, int > partialPointResult = WithinSegmentStartingAt( newFirstPoint, point, true );
			if( partialPointResult.Key == false )
			{
				// Value 0 means the point is between the gate planes but outside the side limits.
				// Such segments are kept as fallbacks.
				if( partialPointResult.Value == 0 )
				{
					m_containingSectors.Add( newFirstPoint );
				}

				SafeIncrementSplineIndex( ref newFirstPoint, 1 );
			}
			else
			{
				break;
			}
		}

		// If no fallback was recorded, newFirstPoint keeps its value after a full lap of
		// increments.
		if( checkedSectors == NodeCount )
		{
			speedCheated = false;
			int closestIndex = int.MaxValue;
			int closestForward = NodeCount / 2 - previousFirstPoint;
			int closestForwardIndex = NodeCount / 2;
			for( int foundContainingSector = 0; foundContainingSector < m_containingSectors.Count; foundContainingSector++ )
			{
				int index = m_containingSectors[ foundContainingSector ];
				int indexForward = index;
				SafeIncrementSplineIndex( ref indexForward, closestForward );
				// This is the distance around the ring. For example, NodeCount 20, previous 2 and
				// candidate 19 give min(17, 3) = 3. Ties go to the candidate further ahead after
				// shifting by closestForward.
				int dist = Mathf.Min( Mathf.Abs( index - previousFirstPoint ), NodeCount - Mathf.Abs( index - previousFirstPoint ) );
				if( dist < closestIndex || ( dist == closestIndex && indexForward > closestForwardIndex ) )
				{
					closestForwardIndex = indexForward;
					newFirstPoint = index;
					closestIndex = dist;
				}
			}
		}

		// The point is projected onto each gate's left-to-right line. newFirstPoint must be in
		// 1..NodeCount so that newFirstPoint + 1 exists.
		Vector3 gatretoPointVec = point - m_splineNodes[ newFirstPoint ].Gate.m_left;
		Vector3 gateLeftToRight = ( m_splineNodes[ newFirstPoint ].Gate.m_right - m_splineNodes[ newFirstPoint ].Gate.m_left );
		prevGatePoint = m_splineNodes[ newFirstPoint ].Gate.m_left + gateLeftToRight.normalized * Vector3.Dot( gateLeftToRight.normalized, gatretoPointVec );

		Vector3 gateNexttoPointVec = point - m_splineNodes[ newFirstPoint + 1 ].Gate.m_left;
		Vector3 gateNextLefttoRight = ( m_splineNodes[ newFirstPoint + 1 ].Gate.m_right - m_splineNodes[ newFirstPoint + 1 ].Gate.m_left );
		nextGatePoint = m_splineNodes[ newFirstPoint + 1 ].Gate.m_left + gateNextLefttoRight.normalized * Vector3.Dot( gateNextLefttoRight.normalized, gateNexttoPointVec );

		Vector3 gateToGateVec = nextGatePoint - prevGatePoint;
		Vector3 gatePointToCheckPointVec = point - prevGatePoint;

		float dotProduct = Vector3.Dot( gateToGateVec.normalized, gatePointToCheckPointVec );

		bestTValue = Mathf.Clamp01( dotProduct/gateToGateVec.magnitude );
		// Example: gate distance 120, length 30 and t 0.5 give 135.
		pointDistance = m_splineNodes[ newFirstPoint ].Gate.m_distance + m_splineNodes[ newFirstPoint ].Gate.m_length * bestTValue;
		bestSplinePoint = GetSplinePoint( newFirstPoint, bestTValue );

		return speedCheated;
	}
	
	public void SafeIncrementSplineIndex( ref int index, int number )
	{
		index = SplineIndex( index + number, NodeCount );
	}

	private int SplineIndex( int index )
	{
		return SplineIndex( index, NodeCount );
	}
	
	private int SplineIndex( int index, int count )
	{
		// Maps any index into 1..count, the real gate nodes. With count 10: 10→10, 11→1, 0→10,
		// -1→9. count must be positive.
		if( index > 0 )
		{
			// Shift the input value down by 1 so we remove any remainder on the index == count value and then shift back up afterwards
			index = ((index - 1) % count) + 1;
		}
		else
		{
			index = count + (index % count);
		}
		return index;
	}
	
	private KeyValuePair< bool, int > WithinSegmentStartingAt( int firstPoint, Vector3 point )
	{
		return WithinSegmentStartingAt( firstPoint, point, false );
	}

	/// <summary>
	/// Key is true when the point is between both gate planes and inside the first gate's sides.
	/// Value is -1 behind the first gate, 0 between the planes and 1 past the second gate.
	/// </summary>
	private KeyValuePair< bool, int > WithinSegmentStartingAt( int firstPoint, Vector3 point, bool checkArea )
	{
		bool retVal = false;
		int index = 1;
		int p1 = SplineIndex( firstPoint );
		int p2 = firstPoint + 1;
		
		SplineNode node1 = m_splineNodes[ p1 ];
		SplineNode node2 = m_splineNodes[ p2 ];

		bool newer = Vector3.Dot( node1.Normal, point - node1.Point ) >= 0;
		bool older = Vector3.Dot( node2.Normal, point - node2.Point ) >= 0;
		if(newer != older && newer)
		{
			index = 0;
			bool leftNewExit = Vector3.Dot( node1.Gate.m_rightNormal, point - node1.Gate.m_right ) >= 0;
			bool leftOldEntry = Vector3.Dot( node1.Gate.m_leftNormal, point - node1.Gate.m_left ) >= 0;
			
			retVal = leftOldEntry && leftNewExit;
		}
		else if( !newer )
		{
			index = -1;
		}

		return new KeyValuePair< bool, int > ( retVal, index );
	}		
	
	/// <summary>
	/// Wraps into [0, length). With length 1000: 1250→250 and -50→950, while -1000 gives 1000. A
	/// non-positive length returns 0.
	/// </summary>
	private float NormalizedDistance( float distance, float length )
	{
		float retVal = 0.0f;
		if( length > 0.0f )
		{
			// Convert Saw wave into triangle wave
			if( distance < 0.0f )
			{
				retVal = length + ( distance % length );
			}
			else
			{
				retVal = distance % length;
			}
		}
		return retVal;
	}
	
	public Vector3 GetSplinePoint( int splineNodeIndex, float t )
	{
		Vector3 retVal = Vector3.zero;
		float tRet = t;
		// Returns the zero vector if the spline is invalid or the centre line is empty.
		if( SplineValid && ProgressData.m_line.Count > 0 )
		{
			TrackProgressData.Gate gate = m_splineNodes[ SplineIndex( splineNodeIndex ) ].Gate;
			float distance = NormalizedDistance( gate.m_distance + gate.m_length * t , SplineLength );

			TrackProgressData.Point closestPoint = null;
			
			//default assumption that point is further along than the gate in question
			if( gate.m_prevPoint.m_distance <= distance )
			{
				// Early out check if previous point is invalid. this will happen pretty much always on the waypoint controller life
				// Check if we have a gate based behind of the current position
				for( TrackProgressData.Point foundPoint = gate.m_prevPoint; m_splineNodes[ SplineIndex( splineNodeIndex + 1 ) ].Gate.m_nextPoint.m_nextPoint != foundPoint; foundPoint = foundPoint.m_nextPoint )
				{
					if( foundPoint.m_distance > distance )
					{
						closestPoint = foundPoint.m_prevPoint;
						break;
					}
				}

				//if we didn't find the target point then the distance must be wrapped around the fini line
				if( closestPoint == null )
				{
					// have to use the last element in the list
					closestPoint = ProgressData.m_line[ ProgressData.m_line.Count - 1 ];
				}
			}
			else
			{
				for( TrackProgressData.Point foundPoint = gate.m_prevPoint; m_splineNodes[ SplineIndex( splineNodeIndex + 1 ) ].Gate.m_nextPoint != foundPoint; foundPoint = foundPoint.m_nextPoint )
				{
					if(foundPoint != null && foundPoint.m_distance <= distance)
					{
						closestPoint = foundPoint;
					}
				}

				//if we didn't find the target point then the distance must be wrapped around the fini line
				if( closestPoint == null )
				{
					// have to use the last element in the list
					closestPoint = ProgressData.m_line[ ProgressData.m_line.Count - 1 ];
				}
			}
			
	
			// Wrapped example: closest at 990, next at 10, length 1000 and distance 995 give 5 /
			// 20 = 0.25.
			if( closestPoint.m_distance < closestPoint.m_nextPoint.m_distance )
			{
				tRet = ( distance - closestPoint.m_distance ) / ( closestPoint.m_nextPoint.m_distance - closestPoint.m_distance );
			}
			else
			{
				//the distance is wrapping around the finishline, adjust calculation accordingly
				tRet = ( distance - closestPoint.m_distance ) / ( closestPoint.m_nextPoint.m_distance + SplineLength - closestPoint.m_distance );
			}

			tRet = Mathf.Clamp01( tRet );
			retVal = closestPoint.m_position + ( closestPoint.m_nextPoint.m_position - closestPoint.m_position ) * tRet;
		}
		return retVal;
	}
	
	public Vector3 GetSplinePoint( float distance )
	{
		int splineSectorIndex;
		return GetSplinePoint( distance, out splineSectorIndex );
	}

	public Vector3 GetSplinePoint( float distance, out int splineSectorIndex )
	{
		float d = NormalizedDistance( distance, SplineLength );
		
		// Quick early out. This will handle the finish line warp around so we can always assume splineSectorIndex is set
		// within the inner for loop
		int index = 0;
		if( m_splineNodes[ 1 ].Distance > d )
		{
			// not sesitive to overlapping that's why used m_splineNodes.Count - 2 instaed of {m_splineNodes.Count - 3 }
			index = m_splineNodes.Count - 2;
			d += SplineLength; // we are looking for a value greater than SplineLength [see above]
		}
		else
		{
			index = 2;
			// The search stops before Count - 2, so the sector never goes past node Count - 3, the
			// last real gate.
			for( /**/; index < m_splineNodes.Count - 2; index++)
			{
				if(m_splineNodes[index].Distance > d)
				{
					break;
				}
			}
		}

		// Example: total 1000, gate 0 at 20, last gate at 950 and d = 10 give d = 1010. The sector
		// is then the last gate with t = 60 / 70.
		splineSectorIndex = index - 1;

		float t = ( d - m_splineNodes[ splineSectorIndex ].Distance ) / ( m_splineNodes[ splineSectorIndex + 1 ].Distance - m_splineNodes[ splineSectorIndex ].Distance );
		t = Mathf.Clamp01( t );
		
		return GetSplinePoint( splineSectorIndex, t );
	}

	// just a helper function
	public Vector3 GetPointDInFrontOf( int previousWaypointIndex, float bestTValue, float adjust )
	{
		previousWaypointIndex = SplineIndex( previousWaypointIndex );
		
		bestTValue = Mathf.Clamp01( bestTValue );

		// A negative adjust looks behind. Wrapping past either end is handled by GetSplinePoint.
		float distance = m_splineNodes[ previousWaypointIndex ].Distance + m_splineNodes[ previousWaypointIndex ].Gate.m_length * bestTValue + adjust;
		
		return GetSplinePoint( distance );
	}
	
	public SplineNode GetSplineNode( int pointIndex )
	{
		// Callers only ever receive real gate nodes, never the padding nodes.
		pointIndex = SplineIndex( pointIndex );
		return m_splineNodes[ pointIndex ];
	}
	
	public float GetDistanceAtPoint( int pointIndex )
	{
		return GetDistanceAtPoint( pointIndex, 0.0f );
	}
	
	public float GetDistanceAtPoint( int pointIndex, float t )
	{
		float dist = 0.0f;
		if( SplineValid )
		{
			pointIndex = SplineIndex( pointIndex );
			dist = m_splineNodes[ pointIndex ].Distance;
			dist += m_splineNodes[ pointIndex ].Gate.m_length * t;
		}
		return dist;
	}

	private void Start()
	{
		if( m_progressData != null )
		{
			// When nothing is serialized, the ProgressData getter builds the spline once it finds
			// data.
			CreateSpline();
		}
	}
	
	private void OnDrawGizmos()
	{
		if( m_drawGizmos == false )
			return;

		// make sure we have some spline
		if( !SplineValid )
			CreateSpline();

		// will use a fixed number of represenation for spline through editor iterations
		if( SplineValid && m_editorIterations > 1 && m_splineNodes.Count > 1 )
		{
			Gizmos.color = Color.green;
			// Example: length 1000 with 500 iterations draws one segment every 2 units.
			float iteDis = SplineLength / m_editorIterations;
			
			Vector3 prevPoint = GetSplinePoint( 0.0f );
			for( int index = 1; index <= m_editorIterations; index++ )
			{
				// from 0 to SplineLength with intervals index * iteDis
				Vector3 pointInSpline = GetSplinePoint( index * iteDis );
				Gizmos.DrawLine( prevPoint, pointInSpline );
				prevPoint = pointInSpline;
			}
		}
	}
}
