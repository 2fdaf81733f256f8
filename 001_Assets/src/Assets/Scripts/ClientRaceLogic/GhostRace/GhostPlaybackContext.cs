/*
 * Reports a ghost car's speed to INormalisedGroundSpeedSource users by dividing the attached
 * ClientRacer's velocity by m_maxGroundSpeed, so at the default of 110 a speed of 55 gives 0.5.
 * ClientRacerData must be set before the first Update or speed query, because each of them reads
 * its Velocity.
 */
using UnityEngine;
public class GhostPlaybackContext : MonoBehaviour, INormalisedGroundSpeedSource
{
	[SerializeField]
	private bool m_cameraFollowing = false;

	private bool m_engineUnderLoad;
	private Vector3 m_velocityVectorPrev = Vector3.zero;
	private Transform m_transform;

	[SerializeField]
	private float m_maxGroundSpeed = 110;

	float INormalisedGroundSpeedSource.GetSpeedMappedIntoRange(float absoluteSpeed)
	{
		return absoluteSpeed / m_maxGroundSpeed;
	}

	float INormalisedGroundSpeedSource.ForwardSpeed
	{
		// Only the part of the velocity along the car's facing counts, so moving backwards gives a
		// negative value.
		get { return Vector3.Dot(ClientRacerData.Velocity, m_transform.forward) / m_maxGroundSpeed; }
	}


	bool INormalisedGroundSpeedSource.EngineUnderLoad
	{
		get { return m_engineUnderLoad; }
	}

	float INormalisedGroundSpeedSource.AbsoluteSpeedInRange
	{
		get { return ClientRacerData.Velocity.magnitude / m_maxGroundSpeed; }
    }

	public bool CameraFollowing { get { return m_cameraFollowing; } }

	public ClientRacer ClientRacerData { get; set; }

	private void Awake()
	{
		m_cameraFollowing = false;
		m_transform = transform;
	}

	private void SetAttachedToCameraMessage(bool isFollowing)
	{
		m_cameraFollowing = isFollowing;
	}

	private void Update()
	{
		// Under load means speed rose since the last frame; on the first frame the stored value is
		// zero, so any movement counts.
		m_engineUnderLoad = m_velocityVectorPrev.sqrMagnitude < ClientRacerData.Velocity.sqrMagnitude;
		m_velocityVectorPrev = ClientRacerData.Velocity;
	}
}
