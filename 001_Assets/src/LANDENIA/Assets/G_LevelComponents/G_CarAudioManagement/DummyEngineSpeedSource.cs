using UnityEngine;
/// <summary>
///  Dummy, meant for testing of single car audio source.
/// </summary>
public class DummyEngineSpeedSource : MonoBehaviour, INormalisedGroundSpeedSource
{
	#region Variables

	[HideInInspector]

	/// <summary>
	/// Even though it says ground speed, this is actually the forward, not absolute, ground speed.
	/// Unfortunate remnant of the dark days before argh...
	/// </summary>
	public float m_groundSpeed = 0.0f;

	public bool m_underLoad = false;
	#endregion

	#region Properties

	/// <summary>
	/// The engine's current speed.
	/// </summary>
	public float ForwardSpeed
	{
		get	{ return m_groundSpeed; }
	}

	/// <summary>
	/// If engine is generating throttle
	/// </summary>
	public bool EngineUnderLoad
	{
		get { return m_underLoad; }
	}

	/// <summary>
	/// Value between 0 and 1, for UI proposes
	/// </summary>
	public float AbsoluteSpeedInRange
	{
		// Returns the forward speed unclamped, so it lies in 0-1 only when m_groundSpeed does.
		get	{ return ForwardSpeed; }
	}
	#endregion
	
	#region Methods
	/// <summary>
	/// Maps a given speed value into the range 0 - 1
	/// </summary>
	public float GetSpeedMappedIntoRange(float absoluteSpeed)
	{
		return Mathf.Clamp01(absoluteSpeed);
	}
	#endregion

	#region MonoBehaviours
	
	/// <summary>
	/// Registers this as the speed source of the engine audio generator
	/// </summary>
	void Awake()
	{
		// Needs an EngineAudioGenerator on this object. Assigning in Awake gives the generator a
		// source before any Update runs.
		gameObject.GetComponent<EngineAudioGenerator>().SpeedSource = this;
	}
	
	/// <summary>
	/// Main loop for the update
	/// </summary>
	void Update()
	{
		// Moves toward m_seekTarget at m_seekSpeed per second without overshooting. For example, 0
		// toward 1 at rate 2 with dt 0.1 gives 0.2. Load is true only while speeding up.
		if(m_seeking && m_seekTarget != m_groundSpeed)
		{
			m_underLoad = m_seekTarget > m_groundSpeed;
			float sign = Mathf.Sign(m_seekTarget - m_groundSpeed);
			float speedDelta = Mathf.Min(Mathf.Abs(m_seekTarget - m_groundSpeed), m_seekSpeed * Time.deltaTime);
			m_groundSpeed += speedDelta * sign;
		}
	}
	#endregion
	public bool m_seeking = false;
	public float m_seekSpeed = 0;
	public float m_seekTarget = 0;
}
