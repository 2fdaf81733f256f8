/*
 * Plays a pass-by sound when the player's car enters this trigger, and the sound comes louder and
 * sooner the faster the car moves forward. OnTriggerEnter works out the volume and delay and arms
 * a countdown. Update runs the countdown and posts the named audio event from the child "Emitter"
 * object, or from this object if there is no such child.
 */
using UnityEngine;

public class AudioPassbyFabricTrigger : MonoBehaviour
{
	[SerializeField]
	private string m_fabricEventName = "Ambiance/LargeZingBy";

	[SerializeField]
	private float m_maxSpeed = 100.0f;
	[SerializeField]
	private float m_maxDelay = 2.0f;

	private float m_timeInDelay = -1.0f;
	private float m_timeToWait;

	private bool m_waitingToPlay;
	private float m_volume;

	private const string c_emitterName = "Emitter";
	private GameObject m_emitter;

	private void Start()
	{
		Transform emitter = transform.FindChild(c_emitterName);
		m_emitter = emitter != null ? emitter.gameObject : gameObject;
	}

	private void OnTriggerEnter(Collider other)
	{
		// While a sound is pending, further entries are ignored until it has played.
		if (other.CompareTag("PlayerCar") && !m_waitingToPlay)
		{
			Rigidbody otherRigidbody = other.attachedRigidbody;
			
			// This is the forward speed as a fraction of m_maxSpeed. For example, 60 forward at
			// the default 100 gives t 0.6, a volume of 0.6 and a wait of 0.4 × 2 = 0.8 seconds.
			// Cars that are reversing or stationary give t ≤ 0 and are ignored.
			float t = Vector3.Dot(otherRigidbody.velocity, otherRigidbody.transform.forward) / m_maxSpeed;
			if (t > 0.0f )
			{
				t = Mathf.Clamp01(t);
				m_volume = t;
				m_timeToWait = (((1.0f - t) * m_maxDelay));
				m_waitingToPlay = true;

				m_timeInDelay = 0.0f;
			}

		}
	}

	private void Update()
	{
		if (m_waitingToPlay)
		{
			// The check runs before the increment, so a zero wait plays on the first Update after
			// the trigger.
			if (m_timeInDelay >= m_timeToWait)
			{
				m_waitingToPlay = false;
				Fabric.EventManager.Instance.PostEvent(m_fabricEventName, m_emitter, new Fabric.InitialiseParameters()
				{
					_volume = new Fabric.InitialiseParameter<float>() { Value = m_volume }
				});
			}

			m_timeInDelay += Time.deltaTime;
		}
	}

}
