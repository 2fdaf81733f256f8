/*
 * Drives a looping Fabric engine sound for one car from an INormalisedGroundSpeedSource. Each
 * frame the source's forward speed selects idle, reverse or a forward gear, and the speed is
 * mapped linearly into that gear's RevLow to RevHigh range as the rpm value. Rpm and load reach
 * the event on a throttled timer. Entering a gear that names an accent plays it while the engine
 * event's volume fades back to 1 over the accent time. SpeedSource must be assigned before the
 * first Update.
 */
using UnityEngine;
using Fabric;

/// <summary>
/// Engine Audio synth.  Based off - http://live.gnome.org/Accerciser/EngineSound.
/// </summary>
public class EngineAudioGenerator : MonoBehaviour 
{
	#region Types

	/// <summary>
	/// Gear 0 is idle, and its MaxSpeed also serves as the motion threshold. Gears from 1 upward
	/// are forward bands in ascending MaxSpeed, each starting at the previous gear's MaxSpeed.
	/// </summary>
	[System.Serializable]
	public class Gear
	{
		public float MaxSpeed;
		public float RevLow;
		public float RevHigh;
		public string Accent = string.Empty;
		public float AccentTime = 0;
		public string DownShiftAccent = string.Empty;
		public float DownShiftAccentTime = 0;
	}

	enum ChangeGearState
	{
		NoShift,
		ShiftDown,
		ShiftUp,
	}
	#endregion
	
	#region Variables
	/// <summary>
	/// RPM as normalised value (in 0 to 0.9 range)
	/// </summary>
	[SerializeField] private float m_normalisedRPMValue = 0;
	[SerializeField] private Gear[] m_gears;
	[SerializeField]private string m_engineEventName = "Cars/McLaren";
	[SerializeField]private string m_rpmParameterName = "rpm";
	[SerializeField]private string m_loadParameterName = "load";
	private INormalisedGroundSpeedSource m_speedSource = null;
	private GameObject m_gameObject = null;
	private int m_gear = 0;
	private ChangeGearState m_changingGear = ChangeGearState.NoShift;
	private float m_timeInChange = 0;
	private float m_totalTimeForChange = 0;
	private float m_motionThreshold = 0.005f;
	private bool m_enginePlaying = false;
	private	float m_audioUpdateTimer =0;
	/// <summary>
	/// Seconds between parameter pushes; Awake replaces it with the performance settings rate.
	/// </summary>
	private float m_audioUpdateTime = 0.06f;
	#endregion
	
	#region Methods
	public void OnEnable()
	{
		// m_enginePlaying prevents a second PlaySound when Start calls this after Unity's own
		// OnEnable. Because of the parent check, an instance made by Instantiate, whose OnEnable
		// runs before it is parented, starts its sound only when Start calls this again.
		if(ScaledPerformanceManager.CurrentSettings.CarEngineAudioEnabled && !m_enginePlaying)
		{
			if(m_gameObject.transform.parent != null)
			{
				EventManager.Instance.PostEvent(m_engineEventName,EventAction.PlaySound, m_gameObject);
				m_changingGear = ChangeGearState.NoShift;
				m_enginePlaying = true;
			}
		}
	}

	public void OnDisable()
	{
		m_enginePlaying = false;

		EventManager.Instance.PostEvent(m_engineEventName,EventAction.StopSound, m_gameObject);

		// A shift in progress also has its accent playing, so that accent is stopped too. It is
		// taken from the current gear, which is the gear that started it.
		if(m_changingGear != ChangeGearState.NoShift)
		{
			Gear currGear = GetGear(m_gear);
			EventManager.Instance.PostEvent(m_changingGear == ChangeGearState.ShiftUp ? currGear.Accent : currGear.DownShiftAccent, EventAction.StopSound, m_gameObject);
		}
	}

	void Awake()
	{
		m_audioUpdateTime = ScaledPerformanceManager.CurrentSettings.CarAudioUpdateRate;
		m_gameObject = gameObject;
		DebugUtils.Assert(m_gears.Length > 1, "At least an idle and a first gear must be specified!");
		DebugUtils.Assert(m_gears[m_gears.Length-1].MaxSpeed >= 1, "Last gear not long enough! Final gear should have max speed ending at 1!");
		// Speeds within plus or minus the idle gear's MaxSpeed count as stationary unless the
		// engine is under load.
		m_motionThreshold = m_gears[0].MaxSpeed;
		m_audioUpdateTimer = m_audioUpdateTime;
	}
	
	void Start()
	{
		OnEnable();
	}
	
	void Update()
	{
		if(!ScaledPerformanceManager.CurrentSettings.CarEngineAudioEnabled)
		{
			return;
		}

		// Reverse uses the magnitude of the backward speed. Near-zero speed under load falls
		// through to UpdateForward and selects gear 1, so revving leaves idle.
		if(m_speedSource.ForwardSpeed < -m_motionThreshold)
		{
			UpdateReverse(-m_speedSource.ForwardSpeed);
		}
		else if(m_speedSource.ForwardSpeed < m_motionThreshold && !m_speedSource.EngineUnderLoad)
		{	
			UpdateIdle();
		}
		else
		{
			UpdateForward(Mathf.Clamp01(m_speedSource.ForwardSpeed));
		}
		
		// Parameters are sent only when the countdown crosses zero, after which it restarts. Rpm
		// and load therefore go out once every m_audioUpdateTime seconds, while gear selection
		// still runs every frame.
		if ( m_audioUpdateTimer > 0) 
		{
			m_audioUpdateTimer -= Time.deltaTime;
			if ( m_audioUpdateTimer <= 0) 
			{
				EventManager.Instance.SetParameter(m_engineEventName, m_rpmParameterName, m_normalisedRPMValue, m_gameObject);
				EventManager.Instance.SetParameter(m_engineEventName, m_loadParameterName, (m_speedSource.EngineUnderLoad)?1.0f:0.0f, m_gameObject);
				m_audioUpdateTimer = m_audioUpdateTime;
			}
		}

		UpdateGearFade();
	}


	void UpdateForward(float speed)
	{
		// Picks the first forward gear whose MaxSpeed is at or above the clamped speed, so a gear
		// is always found when the last gear reaches 1. Example: gear 1 has max 0.2; gear 2 has
		// max 0.5, RevLow 0.3 and RevHigh 0.9. Speed 0.35 gives (0.15 / 0.3) * 0.6 + 0.3 = 0.6.
		for (int i = 1 ; i < m_gears.Length ; i++)
		{
			if(speed <= m_gears[i].MaxSpeed)
			{
				float previousGearMax = i == 0 ? 0 : m_gears[i-1].MaxSpeed;
				m_normalisedRPMValue = MapToRange(speed, previousGearMax , m_gears[i].MaxSpeed, m_gears[i]);
				SetGear(i);
				break;
			}
		}
	}

	void UpdateIdle()
	{
		m_normalisedRPMValue = m_gears[0].RevLow;
		SetGear(0);
	}

	void UpdateReverse(float speed)
	{
		// Reverse reuses gear 1's speed band and rev range, with the speed clamped to that band.
		// Gear -1 never triggers an accent, and GetGear maps it back to gear 1.
		m_normalisedRPMValue = MapToRange(Mathf.Clamp(speed,0,m_gears[1].MaxSpeed), 0, m_gears[1].MaxSpeed, m_gears[1]);
		SetGear(-1);
	}

	void UpdateGearFade()
	{
		if(m_changingGear != ChangeGearState.NoShift)
		{
			// Volume ramps linearly from 0 toward 1 as m_timeInChange grows, while the accent
			// event follows the current rpm.
			EventManager.Instance.PostEvent(m_engineEventName, EventAction.SetVolume, m_timeInChange/m_totalTimeForChange, m_gameObject);
			EventManager.Instance.SetParameter(m_changingGear == ChangeGearState.ShiftUp ? GetGear(m_gear).Accent : GetGear(m_gear).DownShiftAccent, m_rpmParameterName, m_normalisedRPMValue, m_gameObject);
			m_timeInChange += Time.deltaTime;

			if(m_timeInChange > m_totalTimeForChange)
			{
				// Full volume is restored once the accent time is exceeded, which ends the shift.
				EventManager.Instance.PostEvent(m_engineEventName, EventAction.SetVolume, 1.0f, m_gameObject);
				m_changingGear = ChangeGearState.NoShift;
			}
		}
	}
	
	Gear GetGear(int gearIndex)
	{
		if(gearIndex < 0)
		{
			return m_gears[1];
		}
		return m_gears[gearIndex];
	}

	float MapToRange(float inSpeed, float minSpeed, float maxSpeed, Gear gear)
	{
		return ((inSpeed - minSpeed) / (maxSpeed - minSpeed)) * (gear.RevHigh - gear.RevLow) + gear.RevLow;
	}

	void SetGear(int gear)
	{
		if(gear >= 0)
		{
			// An accent plays only when the gear index actually changes and the destination gear
			// names one: Accent going up, DownShiftAccent going down. A new shift restarts the
			// timer even if another shift was still in progress.
			if((gear > m_gear && !string.IsNullOrEmpty(m_gears[gear].Accent)) || (gear < m_gear && !string.IsNullOrEmpty(m_gears[gear].DownShiftAccent)))
			{
				m_changingGear = gear > m_gear ? ChangeGearState.ShiftUp : ChangeGearState.ShiftDown;
				m_timeInChange = 0.0f;
				m_totalTimeForChange = gear > m_gear ? m_gears[gear].AccentTime : m_gears[gear].DownShiftAccentTime;
				EventManager.Instance.PostEvent(gear > m_gear ? m_gears[gear].Accent : m_gears[gear].DownShiftAccent, EventAction.PlaySound, m_gameObject);
			}
		}
		// Stored even for -1 and idle, so later comparisons use it; moving from reverse to idle
		// counts as an upshift.
		m_gear = gear;
	}
	#endregion

	    #region Properties
	    /// <summary>
	    /// Assign a speed source
	    /// </summary>
	    public INormalisedGroundSpeedSource SpeedSource
	    {
	        set	
	        { 
	            m_speedSource = value;
	        }
	    }

	    /// <summary>
	    /// Exposes the generated rpm to the outside world.
	    /// </summary>
	    /// <value>
	    /// The generated rpm.
	    /// </value>
	    public float GeneratedRPM
	    {
	        get { return m_normalisedRPMValue; }
	    }
	    #endregion
}
