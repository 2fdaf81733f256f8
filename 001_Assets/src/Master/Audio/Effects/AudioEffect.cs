using UnityEngine;

/// <summary>
/// The base of the effects that an Legacy_AudioBox holds: it builds the box's trigger and tells the effect when a car
/// enters or leaves it, and sets the effect's volume (scaled by its mixer group) and pitch on a source.
/// </summary>
public abstract class AudioEffect : MonoBehaviour
{
	[SerializeField]
	protected float m_maxDistance = 10.0f;
	[SerializeField]
	protected float m_volume = 1.0f;
	[SerializeField]
	protected float m_pitchVariance = 0.0f;
	[SerializeField]
	protected AudioGroup m_audioGroup = default(AudioGroup);

	protected Legacy_AudioBox m_box;
	protected static AudioMixer s_mixer = null;

	public float MaxDistance { get { return m_maxDistance; } set { m_maxDistance = value; } }

	public abstract void NotifyCarEntered(CarPhysicsNew car, Vector3 velocity);

	public abstract void NotifyCarExited(CarPhysicsNew car, Vector3 velocity);

	protected void InitialiseEffect()
	{
		if (s_mixer == null)
		{
			s_mixer = FindObjectOfType(typeof(AudioMixer)) as AudioMixer;
		}

		for (Transform t = transform; t != null && m_box == null; t = t.parent)
		{
			m_box = t.GetComponent<Legacy_AudioBox>();
		}

		if (m_box != null)
		{
			m_box.CreateCollider(gameObject, m_maxDistance);
		}
	}

	protected void PropagatePropertiesToAudioSource(AudioSource source)
	{
		source.volume = m_volume * (s_mixer != null ? s_mixer.GetGroupVolume(m_audioGroup) : 1.0f);
		source.pitch = 1.0f + m_pitchVariance * Random.Range(-1.0f, 1.0f);
	}

	private void OnTriggerEnter(Collider other)
	{
		Rigidbody body = other.attachedRigidbody;
		CarPhysicsNew car = body != null ? body.GetComponent<CarPhysicsNew>() : null;
		if (car != null)
		{
			NotifyCarEntered(car, body.velocity);
		}
	}

	private void OnTriggerExit(Collider other)
	{
		Rigidbody body = other.attachedRigidbody;
		CarPhysicsNew car = body != null ? body.GetComponent<CarPhysicsNew>() : null;
		if (car != null)
		{
			NotifyCarExited(car, body.velocity);
		}
	}
}
