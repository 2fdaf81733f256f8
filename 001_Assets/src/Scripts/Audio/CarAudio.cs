/*
 * Drives a car's engine sound from its physics each frame. UpdateRevManger eases the sound's RPM
 * toward the physics RPM and adds a launch rev blip and an idle burble. LateUpdate then picks one
 * or two bands from the ordered band list and derives each band's pitch and volume. It crossfades
 * overlapping bands, scales them by mixer group volume, distance attenuation, boost and exhaust
 * wobble, and writes the results to the two looping sources. Start must run before LateUpdate,
 * because it creates the active-band holders and assigns the sources.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CarAudio : MonoBehaviour
{
	#region Unity's Editor Interface
	
	[SerializeField]
	private AudioSource m_revs1;
	[SerializeField]
	private AudioSource m_revs2;

	/// <summary>
	/// Ordered by rising RPM. Adjacent bands may overlap, and the overlap is where two bands
	/// crossfade.
	/// </summary>
	[SerializeField]
	private List<RevBand> m_rpmBands = new List<RevBand>();

	// We'll use this for increasing the attenuation from the different external components.
	public float DistanceAttenuation
	{
		get { return m_distanceAttenuation; }
		set { m_distanceAttenuation = value; }
	}
	private float m_distanceAttenuation = 1.0f;
	public ICarState CarState
	{
		get { return m_carState; }
		set { m_carState = value; }
	}
    
	[SerializeField]
	private bool m_revManagerOn = true;

	[SerializeField]
	private float m_revDownRate = 9000.0f;
	[SerializeField]
	private float m_revDownRateLowMod = 3.0f;
	[SerializeField]
	private float m_revUpRateLowMod = 3.0f;
	[SerializeField]
	private float m_revDownRateOn = 20000.0f;

	[SerializeField]
	private float m_revUpRate = 17500.0f;
	[SerializeField]
	private bool m_revSmooth = true;
	[SerializeField]
	private bool m_revBlipnLaunchOn = true;
	[SerializeField]
	private float m_revLaunchTime = 0.2f;
	[SerializeField]
	private float m_revLaunchRevs = 12000.0f;

	[SerializeField]
	private bool m_revSlowModEnabled = true;
	[SerializeField]
	private float m_revSlowMod = 1100.0f;

	[SerializeField]
	private float m_revSlowModRateTimerRange = 0.8f;
	[SerializeField]
	private float m_revSlowModRateRangeMax = 1000.0f;
    [SerializeField]
    private float m_revSlowModRateRangeMin = 10.0f;

    [SerializeField]
    private float m_revBurbleMeanRPM = 4100.0f;
    [SerializeField]
    private float m_revBurbleAmplitudeRPM = 30.0f;  
	
	[SerializeField] 
	private AnimationCurve m_volumeToRevsAccelCurve;
	[SerializeField]
	private AnimationCurve m_volumeToRevsDecelCurve;
	[SerializeField]
	private AnimationCurve m_volumeToSpeedAccelCurve;
	[SerializeField]
	private AnimationCurve m_volumeToSpeedDecelCurve;

    [SerializeField]
    private CarExhaust m_exhaust;

	[SerializeField]
	private float m_boostVolumeVariation = 0.02f;
	[SerializeField]
	private float m_boostPitchVariation = 0.02f;
	#endregion

	private AudioMixer m_mixer;

    private ICarMetrics m_carPhysics;
    private ICarState m_carState;

    /// <summary>
    /// Holds the lower band (index 0) and the optional upper band (index 1) sounding this frame.
    /// Both entries are created in Start and are not null afterward.
    /// </summary>
    private ActiveBand[] m_activeBands = new ActiveBand[2];

    /// <summary>
    /// The RPM the sound follows. It is eased toward the physics RPM rather than copied, unless
    /// m_revManagerOn is false.
    /// </summary>
    private float m_rpm = 4000.0f;
    private float m_accel;
    /// <summary>
    /// Starts false, so the first non-resetting frame of a remote car switches doppler on.
    /// </summary>
    private bool m_dopplerOn;
	private float m_revLaunchTimer;
	private float m_revLaunchRevsCurrent;

    private float m_revSlowModRateTimer;

	/// <summary>
	/// The idle burble value. It bounces between m_revBurbleMeanRPM ± m_revBurbleAmplitudeRPM, and
	/// m_revSlowModUp gives its current direction.
	/// </summary>
	private float m_revSlowModValue = 4000.0f;
    private bool m_revSlowModUp = true;

	private const float c_timeToMuteAfterReset = 0.25f;
	private const float c_timeToFadeInAfterReset = 0.5f;

	public void Start()
	{
		m_mixer = FindObjectOfType(typeof(AudioMixer)) as AudioMixer;
		m_carPhysics = transform.parent.gameObject.GetComponent<CarPhysicsNew>();
		if (m_carPhysics == null)
		{
			m_carPhysics = transform.parent.gameObject.GetComponent<NetworkedCarPhysics>();
		}

		DebugUtils.Assert(m_carPhysics != null, string.Format("CarAudio requires an instance of car physics to function correctly. \"{0}\" does not have one.", gameObject.name));

		for ( int i = 0; i < m_rpmBands.Count; i++ )
		{
            // Even indices use m_revs1 and odd indices use m_revs2, so neighbouring bands never
            // share a source and can sound together.
            m_rpmBands[i].Source = (i % 2 == 0 ? m_revs1 : m_revs2);
        }
		
		m_activeBands[0] = new ActiveBand();
		m_activeBands[1] = new ActiveBand();

		if (m_revs1 != null)
		{
			m_revs1.loop = true;
			m_revs1.volume = 0.0f;
		}
		else
		{
			DebugUtils.Assert(string.Format("CarAudio component attached to \"{0}\" is missing an audio source.", gameObject.name));
		}
		
		if (m_revs2 != null)
		{
			m_revs2.loop = true;
			m_revs2.volume = 0.0f;
		}
		else
		{
			DebugUtils.Assert(string.Format("CarAudio component attached to \"{0}\" is missing an audio source.", gameObject.name));
		}
	}
	
	public void LateUpdate()
	{
		// RPM and acceleration must be updated first, because band selection and the volume curves
		// below read them.
		UpdateRevManger();

		HandleRemoteResets();

        for (int i = 0; i < m_rpmBands.Count; i++)
        {
            // Takes the first band whose range holds m_rpm. If the next band also starts at or
            // below m_rpm, both bands are active. Otherwise only this band is active, and the
            // other source is muted if it is still playing. If m_rpm lies in no band, the previous
            // frame's active bands stay as they were.
            if (m_rpm >= m_rpmBands[i].RpmLow && m_rpm < m_rpmBands[i].RpmHigh)
            {
                if (i < (m_rpmBands.Count - 1) && m_rpm >= m_rpmBands[i + 1].RpmLow)
                {
                    m_activeBands[0].RevBand = m_rpmBands[i];
                    m_activeBands[0].RevBand.Source.mute = false;
                    m_activeBands[1].RevBand = m_rpmBands[i + 1];
                    m_activeBands[1].RevBand.Source.mute = false;
                }
                else
                {
                    m_activeBands[0].RevBand = m_rpmBands[i];
                    m_activeBands[1].RevBand = null;
					if (m_activeBands[0].RevBand.Source == m_revs1 &&  m_revs2.isPlaying )
					{
						m_revs1.mute = false;
						m_revs2.mute = true;
					}
					else if (m_activeBands[0].RevBand.Source == m_revs2 && m_revs1.isPlaying)
					{
						m_revs1.mute = true;
						m_revs2.mute = false;
					}
                }
                break;
            }
        }

        for (int i = 0; i < m_activeBands.Length; i++ )
        {
            ActiveBand band = m_activeBands[i];
            RevBand revBand = band.RevBand;
            if (revBand != null)
            {
                // Pitch follows the band's curve over the band's own RPM range. For example, a
                // band from 4000 to 8000 with pitch 0.8 to 1.4, at 6000 RPM, gives normalised 0.5
                // and, with a linear curve, a pitch of 0.8 + 0.6 × 0.5 = 1.1.
                float clampedRpm = Mathf.Clamp(m_rpm, revBand.RpmLow, revBand.RpmHigh);
                float diffRpm = revBand.RpmHigh - revBand.RpmLow;
                float normalisedRpm = (clampedRpm - revBand.RpmLow) / diffRpm;

                float pitchDiff = revBand.PitchHigh - revBand.PitchLow;
				
                band.Pitch = revBand.PitchLow + (pitchDiff * revBand.PitchCurve.Evaluate(normalisedRpm));

                // When acceleration is below the band's AccelerationOn threshold the off clip is
                // assigned; otherwise the on clip is assigned.
                revBand.Source.clip = UsingOnClip(m_accel, revBand.AccelerationOn) ? revBand.OffClip : revBand.OnClip;

                // Volume restarts at 1 each frame and every factor below multiplies into it, so
                // nothing compounds across frames.
                band.Volume = 1.0f;
				if (m_accel > 0.0f)
				{
					// The curves read RPM scaled by 18000 and speed scaled by 200, so 9000 RPM and
					// a speed of 100 both read their curves at 0.5.
					band.Volume *= (m_volumeToRevsAccelCurve.Evaluate(m_rpm / 18000.0f) * m_volumeToSpeedAccelCurve.Evaluate(GetSpeed() / 200.0f));
				}
				else
				{
					band.Volume *= (m_volumeToRevsDecelCurve.Evaluate(m_rpm / 18000.0f) * m_volumeToSpeedDecelCurve.Evaluate(GetSpeed() / 200.0f));
				}

                if (!revBand.Source.isPlaying)
                {
                    revBand.Source.Play();
                }
            }
        }

        if ( m_activeBands[0].RevBand != null && m_activeBands[1].RevBand != null )
        {
            // The crossfade runs over the overlap between the two bands. For example, a lower band
            // ending at 6000 and an upper band starting at 5000, at 5500 RPM, gives an overlap of
            // 1000 and normalised 0.5. The lower fade is read at 1 − 0.5 and the upper at 0.5, and
            // both come from the lower band's BandFade curve.
            float diffRpm = m_activeBands[0].RevBand.RpmHigh - m_activeBands[1].RevBand.RpmLow;
            float normalisedRpm = (m_rpm - m_activeBands[1].RevBand.RpmLow) / diffRpm;
            m_activeBands[0].RevBand.Fade = m_activeBands[0].RevBand.BandFade.Evaluate(1.0f - normalisedRpm);
            m_activeBands[1].RevBand.Fade = m_activeBands[0].RevBand.BandFade.Evaluate(normalisedRpm);
            m_activeBands[0].Volume *= m_activeBands[0].RevBand.Fade;
            m_activeBands[1].Volume *= m_activeBands[1].RevBand.Fade;
        }
        
		if (m_mixer != null)
		{
			// Without a mixer this scaling is skipped, distance attenuation included, and so is
			// the exhaust volume update.
			float groupVolume = m_mixer.GetGroupVolume(AudioGroup.PlayerEngine);
			m_activeBands[0].Volume *= groupVolume * m_distanceAttenuation;
			m_activeBands[1].Volume *= groupVolume * m_distanceAttenuation;

			if (m_exhaust != null)
			{
				// The exhaust source follows the gas exhaust group while accelerating and the
				// backfire group otherwise.
				AudioGroup exhaustGroup = m_accel > 0.0f ? AudioGroup.PlayerGasExhaust : AudioGroup.PlayerBackfire;
				m_exhaust.UpdateVolume(m_mixer.GetGroupVolume(exhaustGroup) * m_distanceAttenuation);
			}
			else
			{
				DebugUtils.Assert("m_exhaust is null. The exhaust object is necessary for playing gear change accents and detonations.");
			}
		}
	    


		if (m_carState != null)
		{
			// We'll just let the KERS and the DRS to make the engine sound better when it's used.
			if (m_carState.DRSInUse || m_carState.KERSInUse)
			{
				if (m_activeBands[0] != null)
				{
					// With the default variations of 0.02, volume and pitch rise by 2 percent
					// while either boost is in use.
					m_activeBands[0].Volume *= (1.0f + m_boostVolumeVariation);
					m_activeBands[0].Pitch *= (1.0f + m_boostPitchVariation);
				}
				if (m_activeBands[1] != null)
				{
					m_activeBands[1].Volume *= (1.0f + m_boostVolumeVariation);
					m_activeBands[1].Pitch *= (1.0f + m_boostPitchVariation);
				}
			}
		}

        if (m_exhaust != null)
        {
			
			// The reverse input is passed as the second argument. Consuming the wobble advances
			// the exhaust's wobble timer, so this runs once per frame; both values are 1 when no
			// wobble is running.
			m_exhaust.UpdateGear(m_carPhysics.Gear, ActionManager.Instance.GetAction(InputAction.Reverse));
			CarAudio.WobbleEffect wobbles = m_exhaust.ConsumeWobbleValue();
			m_activeBands[0].Pitch *= wobbles.PitchEffect;
			m_activeBands[0].Volume *= wobbles.VolumeEffect;

			m_activeBands[1].Pitch *= wobbles.PitchEffect;
			m_activeBands[1].Volume *= wobbles.VolumeEffect;
        }

        // The writes come last, so each source receives every multiplier from this frame at once.
        m_activeBands[0].ApplyModulation();
        m_activeBands[1].ApplyModulation();

	}

	/// <summary>
	/// Only remote cars are handled. The DisableCollision flag is read as the sign of a reset:
	/// doppler is switched off while the flag is set and back on once it clears, each only on the
	/// frame the state changes. A local car's doppler level is never changed here.
	/// </summary>
	private void HandleRemoteResets()
	{
		// If the car state still exists...
		if (m_carState != null && !m_carState.IsLocalUser)
		{
			// Check to see if the flag we use for detecting a reset is set.
			MicroF1.GameData.CarStateFlags mask = MicroF1.GameData.CarStateFlags.DisableCollision;
			bool resetting = ((m_carState.CarState & mask) == mask);

			// If doppler is on, but we're still resetting...
			if ( resetting && m_dopplerOn)
			{
				// Then turn off doppler.
				foreach(RevBand revBand in m_rpmBands)
				{
					revBand.Source.dopplerLevel = 0.0f;
				}
				m_dopplerOn = false;
			}
			// but if it's off but we're no longer resetting...
			else if (!resetting && !m_dopplerOn)
			{
				// Then turn doppler back on.
				foreach(RevBand revBand in m_rpmBands)
				{
					revBand.Source.dopplerLevel = 1.0f;
				}
				m_dopplerOn = true;
			}
		}
	}

	private void UpdateRevManger()
	{
		if (m_carPhysics != null)
		{
			float tgtRevs = GetUpdatedRPM();

			// Get the acceleration
			m_accel = m_carPhysics.Acceleration;

			// With the manager off, the sound tracks physics RPM exactly, and the blip, the burble
			// and the rate limits do not apply.
			if (!m_revManagerOn)
			{
				m_rpm = tgtRevs;
				return;
			}

			// Acceleration above 0.5 counts as on the throttle for the blip, the burble and the
			// choice of falling rate below.
			bool acceleration = m_accel > 0.5f;

			if (m_revBlipnLaunchOn)
			{
				if (acceleration)
				{
					// While on the throttle under 5000 RPM, the blip timer is refilled every
					// frame, so the blip lasts m_revLaunchTime past the release or past 5000 RPM.
					// A new blip target is drawn only while speed is below 2, within 2000 of
					// m_revLaunchRevs (10000 to 14000 by default). Otherwise the last target is
					// reused; it is 0 until the first draw, and 0 leaves the target unchanged.
					if (tgtRevs < 5000.0f)
					{
						if (GetSpeed() < 2.0f)
						{
							m_revLaunchRevsCurrent = UnityEngine.Random.Range(m_revLaunchRevs - 2000.0f, m_revLaunchRevs + 2000.0f);
						}
						m_revLaunchTimer = m_revLaunchTime;
					}
				}

				if (m_revLaunchTimer > 0.0f)
				{
					tgtRevs = Mathf.Max(tgtRevs, m_revLaunchRevsCurrent);
					m_revLaunchTimer -= Time.deltaTime;
				}
			}

            if (!m_revSlowModEnabled)
            {
                // Zeroing the timer makes a new rate draw happen on the first burble frame after
                // re-enabling.
                m_revSlowModRateTimer = 0.0f;
            }

			// Off the throttle under 5000 RPM, the target is replaced by a value bouncing between
			// the burble bounds, 4070 and 4130 by default. It moves at a random rate between the
			// min and max RPM per second, and the rate is redrawn after a random interval of up to
			// m_revSlowModRateTimerRange seconds.
			if (tgtRevs < 5000.0f && !acceleration && m_revSlowModEnabled)
			{
				m_revSlowModRateTimer -= Time.deltaTime;
				if (m_revSlowModRateTimer < 0.0f)
				{
					m_revSlowModRateTimer = UnityEngine.Random.Range(0.0f, m_revSlowModRateTimerRange);
					m_revSlowMod = UnityEngine.Random.Range(m_revSlowModRateRangeMin, m_revSlowModRateRangeMax);
				}

				if (m_revSlowModUp)
				{
					m_revSlowModValue += m_revSlowMod * Time.deltaTime;
					if (m_revSlowModValue > (m_revBurbleMeanRPM + m_revBurbleAmplitudeRPM))
					{
						m_revSlowModUp = false;
					}
				}
				else
				{
					m_revSlowModValue -= m_revSlowMod * Time.deltaTime;
                    if (m_revSlowModValue < (m_revBurbleMeanRPM - m_revBurbleAmplitudeRPM))
					{
						m_revSlowModUp = true;
					}
				}
				tgtRevs = m_revSlowModValue;
			}

			if (tgtRevs != m_rpm)
			{
				if (tgtRevs > m_rpm)
				{
					// With the default settings, RPM rises at 17500 × 3 = 52500 per second below
					// 10000 RPM and at 17500 above it. For example, from 4000 toward 4100 with a
					// 0.02 s frame the step is 1050, and smoothing clamps the result to 4100.
					if (m_rpm < 10000.0f)
					{
						m_rpm += ((m_revUpRate * m_revUpRateLowMod) * Time.deltaTime);
					}
					else
					{
						m_rpm += (m_revUpRate * Time.deltaTime);
					}

					// Without smoothing, RPM can overshoot the target and move back on a later
					// frame.
					if (m_revSmooth)
					{
						m_rpm = Mathf.Min(m_rpm, tgtRevs);
					}
				}
				else
				{
					// RPM falls at 20000 per second on the throttle. Off the throttle it falls at
					// 9000 per second above 5000 RPM and at 9000 / 3 = 3000 below it, so the
					// engine settles slowly into idle.
					if (acceleration)
					{
						m_rpm -= (m_revDownRateOn * Time.deltaTime);
					}
					else if (m_rpm < 5000.0f)
					{
						m_rpm -= ((m_revDownRate / m_revDownRateLowMod) * Time.deltaTime);
					}
					else
					{
						m_rpm -= (m_revDownRate * Time.deltaTime);
					}

					if (m_revSmooth)
					{
						m_rpm = Mathf.Max(m_rpm, tgtRevs);
					}
				}
			}
		}
	}

    private float GetUpdatedRPM()
    {
        return m_carPhysics.RPM;
    }

    private float GetSpeed()
    {
        return m_carPhysics.Speed;
    }

    /// <summary>
    /// True when the acceleration is below the band's threshold.
    /// </summary>
    private bool UsingOnClip(float acceleration, float bandAccelOn)
    {
        return (acceleration < bandAccelOn);
    }

    /// <summary>
    /// An Inspector-set band made of an RPM range, a pitch range with a curve over it, on and off
    /// clips, a fade curve for crossfading, and the acceleration threshold that chooses the clip.
    /// Source is assigned in Start, and Fade is overwritten on every frame that the band
    /// crossfades.
    /// </summary>
    [System.Serializable]
    public class RevBand
    {
        [SerializeField]
        private AudioClip on;
        [SerializeField]
        private AudioClip off;

        [SerializeField]
        private float rpmLow;
        [SerializeField]
        private float rpmHigh;
        [SerializeField]
        private float pitchLow;
        [SerializeField]
        private float pitchHigh;
        [SerializeField]
        private AnimationCurve pitchCurve;
		[SerializeField]
		private AnimationCurve bandFade;

        [SerializeField]
        private float fade;

		[SerializeField]
		private float accelerationOn = 0.5f;

        public AudioSource Source
        {
            get;
            set;
        }

        public float Fade
        {
            get { return fade; }
            set { fade = value; }
        }
        public AudioClip OnClip
        {
            get { return on; }
        }

        public AudioClip OffClip
        {
            get { return off; }
        }

        public float RpmLow
        {
            get { return rpmLow; }
        }

        public float RpmHigh
        {
            get { return rpmHigh; }
        }

        public float PitchLow
        {
            get { return pitchLow; }
        }

        public float PitchHigh
        {
            get { return pitchHigh; }
        }

        public AnimationCurve PitchCurve
        {
            get { return pitchCurve; }
        }

        public AnimationCurve BandFade
        {
            get { return bandFade; }
        }

		public float AccelerationOn
		{
			get { return accelerationOn; }
		}
    }

    /// <summary>
    /// Working values for one sounding band. Volume and Pitch are rebuilt each frame and only reach
    /// the source through ApplyModulation.
    /// </summary>
    public class ActiveBand
    {
        public RevBand RevBand
        {
            get;
            set;
        }

        public float Volume
        {
            get;
            set;
        }

        public float Pitch
        {
            get;
            set;
        }

        // Writes the computed volume and pitch to the source, so that
        // modulation effects don't accumulate with each frame.
        public void ApplyModulation()
        {
            if (RevBand != null)
            {
                RevBand.Source.volume = Volume;
                RevBand.Source.pitch = Pitch;
            }
        }

    }

    /// <summary>
    /// Multipliers for engine pitch and volume from a gear-change wobble; a value of 1 leaves the
    /// sound unchanged.
    /// </summary>
    public struct WobbleEffect
    {
        public float PitchEffect;
        public float VolumeEffect;

    }

}
