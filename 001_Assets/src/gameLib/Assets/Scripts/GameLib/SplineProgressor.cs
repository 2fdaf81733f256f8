/*
 * Reads a normalized 0..1 track progress from an IProgressTracker each frame and, for any payload
 * type, finds the two keyframes around that position that carry it, plus a 0..1 blend factor
 * between them. Start takes the SplineKeyframesManager on this object, else the one on a named
 * scene object, and disables the component when neither exists. Update keeps the previous and
 * current positions. When the position leaves the overall keyframe pair, Update clears the
 * per-type caches so the next GetNearestPayloads rebuilds them. Distances are treated as a loop
 * that wraps at 1.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Allows SplineKeyFrameObjects to read their interpolated position on a track
/// </summary>
public class SplineProgressor : MonoBehaviour
{
	/// <summary>
	/// Name of the scene object searched in Start when this object has no SplineKeyframesManager of
	/// its own.
	/// </summary>
	const string c_mainKeyframeManagerName = "KeyframeOverlay";

	protected SplineKeyframesManager 	m_manager;
	/// <summary>
	/// The searches below take the first entry whose Distance exceeds the position as the next
	/// keyframe, so they rely on ascending Distance order.
	/// </summary>
	protected System.Collections.ObjectModel.ReadOnlyCollection<SplineKeyframe> m_keyframes;
	private float						m_lastPosition;
	private float						m_currentPosition;
	protected IProgressTracker			m_progressTracker;
	
	// Caching
	private Dictionary< System.Type, KeyframePayloadBase[] > m_nearestPayloadsByType = new Dictionary< System.Type, KeyframePayloadBase[] >();
	private Dictionary< System.Type, SplineKeyframe[] > m_nearestKeyframesByType = new Dictionary< System.Type, SplineKeyframe[] >();
	/// <summary>
	/// Bracketing pair regardless of payload type, used by Update to notice when the caches go
	/// stale; a null first slot means it has not been computed yet.
	/// </summary>
	private SplineKeyframe[] 			m_nearestKeyframes = new SplineKeyframe[2];
	/// <summary>
	/// Reused so Find calls share one predicate; TypeToCompare is reset on every GetNearestPayloads
	/// call.
	/// </summary>
	private KeyframePayloadTypeFinder 	m_keyframeFinder = new KeyframePayloadTypeFinder();

	public IProgressTracker ProgressTracker
	{
	    get  { return m_progressTracker;  }
	    set { m_progressTracker = value; }
	}

	public void Start()
	{
		// OnStart runs before the manager lookup, so an override cannot rely on m_manager or
		// m_keyframes yet.
		OnStart();
		GameObject mainManagerObject = GameObject.Find( c_mainKeyframeManagerName );
		SplineKeyframesManager mainKFManager = (mainManagerObject != null) ?  mainManagerObject.GetComponent< SplineKeyframesManager >() : null;
		m_manager = GetComponent< SplineKeyframesManager >() ?? mainKFManager;
		
		if( m_manager != null )
		{
			m_keyframes = m_manager.Keyframes;
		}
		else
		{
			// With no manager, m_keyframes stays null, so GetNearestPayloads keeps returning
			// false.
			enabled = false;
		}
	}
	
	protected virtual void OnStart()
	{}
	
	protected virtual void OnUpdate()
	{}
	
	private void Update()
	{
		OnUpdate();
		// While the tracker is missing or invalid, both stored positions keep their old values.
		if( m_progressTracker != null && m_progressTracker.IsProgressValid )
		{
			m_lastPosition = m_currentPosition;
			m_currentPosition = m_progressTracker.GetNormalizedProgress();
			// Handle track restart
			if( m_nearestKeyframes[ 0 ] == null )
			{
				// Fills the pair on the first valid frame so the crossing test below has something
				// to compare.
				UpdateNearestKeyframes();
			}
			float prevPos = m_lastPosition;
			float currPos = m_currentPosition;

			// A drop of more than half a lap counts as crossing the finish line. For example, last
			// 0.98 and current 0.02 makes currPos 1.02, which lies past the next keyframe.
			if( m_lastPosition - m_currentPosition > 0.5f )
			{
				prevPos--;
				currPos++;
			}			

			if( m_nearestKeyframes[ 1 ] != null && m_nearestKeyframes[ 0 ] != null )
			{
				float prevDist = m_nearestKeyframes[ 0 ].Distance;
				float nextDist = m_nearestKeyframes[ 1 ].Distance;
				
				// && binds before ||. For an ordinary pair such as 0.2 to 0.5, any position
				// outside that range is a crossing. For a wrapped pair from 0.9 to 0.1, only a
				// position between them, such as 0.5, is a crossing.
				bool crossedKeyFrames = (nextDist > prevDist) && (currPos < prevDist || currPos > nextDist) || (currPos < prevDist && currPos > nextDist);
				if( crossedKeyFrames )
				{
					// We have crossed into the next keyframes, so invalidate the data.
					InvalidateCachedData();
					UpdateNearestKeyframes();
				}
			}
		}
	}
	
	/// <summary>
	/// Gets the nearest payloads by Type
	/// </summary>
	/// <returns>
	/// True if there are payloads. False otherwise
	/// </returns>
	public bool GetNearestPayloads< T >( out T previousPayload,
										 out T nextPayload,
										 out float lerpValue )
	where T :KeyframePayloadBase
	{
		System.Type typeOfT = typeof( T );
		// Set before any Find below so the shared predicate compares against T.
		m_keyframeFinder.TypeToCompare = typeOfT;
		if( m_keyframes == null )
		{
			nextPayload = null;
			previousPayload = null;
			lerpValue = 0.0f;
			return false;
		}
		
		KeyframePayloadBase[] payloads;
		SplineKeyframe[] keyframes;
		// A miss stays uncached, so a type with no usable pair is rescanned on every call.
		if( m_nearestPayloadsByType.ContainsKey( typeOfT ) && m_nearestKeyframesByType.ContainsKey( typeOfT ) )
		{
			keyframes = m_nearestKeyframesByType[ typeOfT ];
			payloads = m_nearestPayloadsByType[ typeOfT ];
		}
		else
		{
			// Not cached. Build nearest payloads by Type randing from the nearest 2 keyframes
			// that contain the type of T
			payloads = new KeyframePayloadBase[ 2 ];
			keyframes = new SplineKeyframe[ 2 ];
			List< SplineKeyframe > foundKeyframes = new List<SplineKeyframe>();
			// Collects each keyframe once if any payload is exactly of type T; subclasses of T do
			// not match.
			for( int keyFrameIndex = 0; keyFrameIndex < m_keyframes.Count; keyFrameIndex++ )
			{
				SplineKeyframe keyframe = m_keyframes[ keyFrameIndex ];
				if( keyframe.Payloads != null )
				{
					for( int payloadIndex = 0; payloadIndex < keyframe.Payloads.Count; payloadIndex++ )
					{
						KeyframePayloadBase payload = keyframe.Payloads[ payloadIndex ];
						if( payload.GetType() == typeOfT )
						{
							foundKeyframes.Add( keyframe );
							break;
						}
					}
				}
			}

			if( foundKeyframes.Count > 0 )
			{
				for( int keyframeIndex = 0; keyframeIndex < foundKeyframes.Count; keyframeIndex++ )
				{
					if( foundKeyframes[ keyframeIndex ].Distance > m_currentPosition )
					{
						// Previous is the found keyframe before next, or the last one when next is
						// the first. Found at 0.2, 0.5 and 0.8 with position 0.1 gives 0.8 then
						// 0.2.
						keyframes[ 0 ] = ( keyframeIndex == 0 ) ? foundKeyframes[ foundKeyframes.Count - 1 ] : foundKeyframes[ keyframeIndex - 1 ];
						keyframes[ 1 ] = foundKeyframes[ keyframeIndex ];
						payloads[ 0 ] = keyframes[ 0 ].Payloads.Find( m_keyframeFinder.FindPredicate );
						payloads[ 1 ] = keyframes[ 1 ].Payloads.Find( m_keyframeFinder.FindPredicate );
						break;
					}
				}

				// No found keyframe lies beyond the position, so the pair runs from last to first;
				// with a single found keyframe, both slots hold it.
				if( keyframes[ 1 ] == null )
				{
					// wrapped
					keyframes[ 0 ] = foundKeyframes[ foundKeyframes.Count - 1 ];
					keyframes[ 1 ] = foundKeyframes[ 0 ];
					payloads[ 0 ] = keyframes[ 0 ].Payloads.Find( m_keyframeFinder.FindPredicate );
					payloads[ 1 ] = keyframes[ 1 ].Payloads.Find( m_keyframeFinder.FindPredicate );
				}
			}

			// Check if we want to cache this data
			if( payloads[ 0 ] != null && payloads[ 1 ] != null && keyframes[ 0 ] != null && keyframes[ 1 ] != null )
			{
				m_nearestPayloadsByType.Add( typeOfT, payloads );
				m_nearestKeyframesByType.Add( typeOfT, keyframes );
			}
		}
		
		previousPayload = payloads[ 0 ] as T;
		nextPayload = payloads[ 1 ] as T;
		lerpValue = 0;
		
		if( previousPayload != null && nextPayload != null )
		{
			float prevDist = keyframes[ 0 ].Distance;
			float nextDist = keyframes[ 1 ].Distance;
			// Wrapped pair from 0.8 to 0.2 at position 0.9 gives 0.1 / (-0.6 + 1) = 0.25; at 0.1
			// it gives (-0.7 + 1) / 0.4 = 0.75. With the same keyframe in both slots, distTotal
			// becomes 1.
			float posInTotal = ( m_currentPosition - prevDist );
			float distTotal = ( nextDist - prevDist );
			if( prevDist >= nextDist )
			{
				distTotal += 1;
			}
			if( prevDist > m_currentPosition )
			{
				posInTotal += 1;
			}

			lerpValue = posInTotal / distTotal;
		}
		else
		{
			lerpValue = 0;
			// Either payload missing, from no matching keyframes or no keyframes at all, gives
			// false with a lerp of 0.
			return false;
		}
		
		return true;
	}
	
	public List< T > GetPayloadsPassedThisFrame< T >()
	where T :KeyframePayloadBase
	{
		System.Type typeOfT = typeof( T );
		float lastPosition = 0.0f;
		// A wrap is assumed only within 0.05 of either end. Last 0.97 and current 0.02 gives
		// -0.03, so a keyframe at 0.99 is caught by the minus-one test as -0.01.
		if(m_lastPosition > m_currentPosition && m_lastPosition > 0.95f && m_currentPosition < 0.05f)
		{
			lastPosition = m_lastPosition - 1.0f;
		}
		else if( m_currentPosition > m_lastPosition && m_currentPosition > 0.95f && m_lastPosition < 0.05f )
		{
			lastPosition = m_lastPosition + 1.0f;
		}
		else
		{
			lastPosition = m_lastPosition;
		}

		List< T > foundPayloads = new List< T >();
		foreach( var keyFrame in m_keyframes )
		{
			// Strict comparisons: a keyframe exactly at either position is not reported. The
			// second clause checks the keyframe shifted back one lap.
			if( ( keyFrame.Distance > lastPosition && keyFrame.Distance < m_currentPosition ) ||
				( keyFrame.Distance - 1.0f > lastPosition && keyFrame.Distance - 1.0f < m_currentPosition ) )
			{
				foreach( var payload in keyFrame.Payloads )
				{
					// Exact type match, so several payloads of T on one keyframe are all returned.
					if( payload.GetType() == typeOfT )
					{
						foundPayloads.Add( payload as T );
					}
				}
			}
		}
		
		return foundPayloads;
	}

	public void InvalidateCachedData()
	{
		// Clears only the per-type caches; m_nearestKeyframes is kept and is refreshed only by
		// Update.
		m_nearestKeyframesByType.Clear();
		m_nearestPayloadsByType.Clear();
	}
    
    public void SetNormalizedPosition( float normalizedPosition )
	{
        m_currentPosition = normalizedPosition ;
		// Equal positions mean the jump itself reports no passed keyframes.
		m_lastPosition = normalizedPosition;
        InvalidateCachedData();
	}
	
	protected void UpdateNearestKeyframes()
	{
		// Uses the same wrap rule as GetNearestPayloads; with no keyframes, the pair is left
		// unchanged.
		if( m_keyframes != null && m_keyframes.Count > 0 )
		{
			for( int keyFrameIndex = 0; keyFrameIndex < m_keyframes.Count; keyFrameIndex++ )
			{
				if( m_keyframes[ keyFrameIndex ].Distance > m_currentPosition )
				{
					m_nearestKeyframes[ 0 ] = ( keyFrameIndex == 0 ) ? m_keyframes[ m_keyframes.Count - 1 ] : m_keyframes[ keyFrameIndex - 1 ];
					m_nearestKeyframes[ 1 ] = m_keyframes[ keyFrameIndex ];
					return;
				}
			}
			// Must have wrapped so just set to the first 2.
			m_nearestKeyframes[ 0 ] = m_keyframes[ m_keyframes.Count - 1 ];
			m_nearestKeyframes[ 1 ] = m_keyframes[ 0 ];
		}
	}
	
	class KeyframePayloadTypeFinder
	{
		public KeyframePayloadTypeFinder()
		{
			// The delegate is built once here, and IsOfType reads TypeToCompare at call time.
			FindPredicate = new System.Predicate< KeyframePayloadBase>( IsOfType );
		}
		
		public System.Type TypeToCompare
		{
			get;
			set;
		}
		
		public System.Predicate< KeyframePayloadBase > FindPredicate
		{
			get;
			private set;
		}
		
		private bool IsOfType( KeyframePayloadBase kf )
		{
			return kf.GetType() == TypeToCompare;
		}
	}
}
