/*
 * Plays impact sounds for a car through the Fabric event manager. Wall hits come from this
 * object's own physics collisions, and car-to-car hits come from the detector's
 * CollisionOccurredEvent. Both paths share one timestamp, so any impact sound mutes both kinds for
 * m_minimumCollisionAudioTime seconds. Each path posts its sound before setting the speed
 * parameter on the detector's game object.
 */
using System;
using UnityEngine;
using Fabric;

public class CollisionAudioHandler : MonoBehaviour 
{
	
	[SerializeField] CarCollisionDetector m_carCollisionDetector = null;
	[SerializeField] string m_carCollisionEventName = string.Empty;
	[SerializeField] string m_worldCollisionEventName = string.Empty;
	[SerializeField] string m_speedParameterName = string.Empty;
	[SerializeField] float  m_minimumCollisionAudioTime = 0.5f;

	
	private INormalisedGroundSpeedSource m_speedSource = null;
	private GameObject m_gameObject = null;
	/// <summary>
	/// Stamped in Start, so no collision sound plays in the first m_minimumCollisionAudioTime
	/// seconds. Example with 0.5: a last impact at 10.0 blocks one at 10.3 and allows one at 10.6.
	/// </summary>
	private float m_timeOfLastImpact = 0;
	
	void Start () 
	{
		m_speedSource = m_carCollisionDetector.GetComponent<CarPhysicsNew>() as INormalisedGroundSpeedSource;
		m_carCollisionDetector.CollisionOccurredEvent += CollisionOccurredHandler;
		m_gameObject = m_carCollisionDetector.gameObject;
		m_timeOfLastImpact = Time.realtimeSinceStartup;
	}

	/// <summary> 
	/// Sent when an incoming collider makes contact with this object's collider. 
	/// </summary> 
	/// <param name="collisionInfo">Information about the other collider. </param> 
	void OnCollisionEnter(Collision collisionInfo)
	{
		// Only colliders named exactly Wall_Surface produce a sound.
		if(collisionInfo.collider.name == "Wall_Surface")
		{
			if (Math.Abs(Time.realtimeSinceStartup - m_timeOfLastImpact) > m_minimumCollisionAudioTime)
			{
				EventManager.Instance.PostEvent(m_worldCollisionEventName, EventAction.PlaySound, m_gameObject);
				// Wall hits use the car's current speed from the speed source rather than the
				// contact velocity.
				EventManager.Instance.SetParameter(m_worldCollisionEventName, m_speedParameterName, m_speedSource.AbsoluteSpeedInRange, m_gameObject);
				m_timeOfLastImpact = Time.realtimeSinceStartup;	
			}
		}
	}
	
	/// <summary> 
	/// Called by the car collision detector
	/// </summary> 
	/// <param name="collisionVelocity">Velocity of the collision. </param>
	/// <param name="collisionType">Kind of collision that occurred. </param>
	private void CollisionOccurredHandler(Vector3 collisionVelocity, CollisionType collisionType)
	{
		// Any other collision type reported by the detector is ignored here.
		if(collisionType == CollisionType.CarToCar && Math.Abs(Time.realtimeSinceStartup - m_timeOfLastImpact) > m_minimumCollisionAudioTime)
		{
			EventManager.Instance.PostEvent(m_carCollisionEventName, EventAction.PlaySound, m_gameObject);
			// Car-to-car hits pass the impact velocity's magnitude through the speed source's
			// range mapping.
			EventManager.Instance.SetParameter(m_carCollisionEventName, m_speedParameterName, m_speedSource.GetSpeedMappedIntoRange(collisionVelocity.magnitude), m_gameObject);
			m_timeOfLastImpact = Time.realtimeSinceStartup;	
		}
	}
}
