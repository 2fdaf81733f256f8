/*
 * Plays a one-shot sound on a separate source when the gear changes. It also runs the short
 * pitch-and-volume wobble that CarAudio applies to the engine after an upshift. Awake finds the
 * effects manager and mixer and resolves the accent, detonation and wobble sets from their keys.
 * After a key is changed through its setter, RefreshEffectSets must be called before the change
 * takes effect. Each frame, CarAudio calls UpdateVolume, then UpdateGear, then ConsumeWobbleValue.
 */
using UnityEngine;

public class CarExhaust : MonoBehaviour
{
	[SerializeField]
	private AudioSource m_effects;

	public AudioSource Effects { get { return m_effects; } }

	[SerializeField]
	private CarEffectSetKey m_accentsSetKey;

	public CarEffectSetKey AccentsSetKey {
		get { return m_accentsSetKey; }
		set { m_accentsSetKey = value; }
	}

	[SerializeField]
	private CarEffectSetKey m_detonationsSetKey;

	public CarEffectSetKey DetonationsSetKey {
		get { return m_detonationsSetKey; }
		set { m_detonationsSetKey = value; }
	}

	[SerializeField]
	private CarWobblesSetKey m_wobblesSetKey;

	public CarWobblesSetKey WobblesSetKey {
		get { return m_wobblesSetKey; }
		set { m_wobblesSetKey = value; }
	}

	[SerializeField]
	private float m_accentsVolume;

	public float AccentsVolume {
		get { return m_accentsVolume; }
		set { m_accentsVolume = value; }
	}

	[SerializeField]
	private float m_detonationsVolume;

	public float DetonationsVolume {
		get { return m_detonationsVolume; }
		set { m_detonationsVolume = value; }
	}

	private AudioMixer m_mixer;

    private CarEffectSet m_accentsSet;
    private CarEffectSet m_detonationsSet;
	private CarWobbleSet m_wobblesSet;

    private CarEffectSetsManager m_carEffectsManager;

    /// <summary>
    /// The last gear seen, from 1 to 7; it starts at 1.
    /// </summary>
    private int m_gear = 1;

	private bool m_applyingWobble;
	private float m_timeWobbling;

	public int Gear { get { return m_gear; } }

	public void Awake()
	{
        m_carEffectsManager = FindObjectOfType(typeof(CarEffectSetsManager)) as CarEffectSetsManager;
		m_mixer = FindObjectOfType(typeof(AudioMixer)) as AudioMixer;
		
		RefreshEffectSets();
		
		if (m_effects != null)
		{
			m_effects.loop = false;
		}
	}

	public void UpdateGear(float newGear, bool braking)
	{
        // Values of 0 or below, or 8 and above, are ignored and leave the gear and the wobble
        // untouched.
        if (newGear > 0 && newGear < 8)
        {
			if (m_effects != null)
			{
				// Clips are indexed by the gear being left. Shifting from 3 to 4 plays accents[2],
				// and shifting from 4 to 3 plays detonations[3].
				if (newGear > m_gear && m_accentsSet != null)
				{
					// The volume is this set's own volume scaled by its mixer group.
					m_effects.volume = (m_accentsVolume * m_mixer.GetGroupVolume(AudioGroup.PlayerAccents));
					m_effects.clip = m_accentsSet[m_gear - 1];
					m_effects.Play();
				}
				else if (newGear < m_gear && m_detonationsSet != null)
				{
					m_effects.volume = (m_detonationsVolume * m_mixer.GetGroupVolume(AudioGroup.PlayerDetonations));
					m_effects.clip = m_detonationsSet[m_gear - 1];
					m_effects.Play();
				}
			}

            if (m_gear != (int)newGear)
            {
				// Only upshifts start a wobble, and an upshift restarts the wobble from time 0 if
				// one is already running.
				if ((int)newGear > m_gear)
				{
					m_applyingWobble = true;
					m_timeWobbling = 0.0f;
				}

	            m_gear = (int)newGear;
            }
        }
	}

	public void UpdateVolume(float newVolume)
	{
		// CarAudio calls this each frame before UpdateGear, so a volume set by a shift holds until
		// the next frame's call replaces it.
		if (m_effects != null && m_effects.volume != newVolume)
		{
			m_effects.volume = newVolume;
		}
		else if (m_effects == null)
		{
			DebugUtils.Assert("m_effects is null. This means that although the exhaust system is correctly hooked up, no sounds can be played.");
		}
    }

    public void RefreshEffectSets()
    {
        if (m_carEffectsManager != null)
        {
            m_accentsSet = m_carEffectsManager.GetEffectSet(m_accentsSetKey);
            m_detonationsSet = m_carEffectsManager.GetEffectSet(m_detonationsSetKey);
			m_wobblesSet = m_carEffectsManager.GetWobbleSet(m_wobblesSetKey);
        }
    }

	public CarAudio.WobbleEffect ConsumeWobbleValue()
	{
		CarAudio.WobbleEffect toReturn;
		toReturn.VolumeEffect = 1.0f;
		toReturn.PitchEffect = 1.0f;
		// Both multipliers stay 1 when there is no wobble set or no wobble is running.
		if (m_wobblesSet != null && m_applyingWobble)
		{
			// We're applying a wobble, therefore we'll modulate the pitch and volume of the engine sound
			CarWobbleSet.WobbleDefinition currentWobble = m_wobblesSet[m_gear - 1];

			// The definition is chosen by the gear just entered. The curve's deviation from 1 is
			// scaled per factor: for example, a curve value of 1.2 gives a pitch of 1.1 with
			// PitchFactor 0.5 and a volume of 1.2 with VolumeFactor 1.
			float timeInCurve = m_timeWobbling * currentWobble.TimeFactor;
			float curveValue = currentWobble.Curve.Evaluate(timeInCurve);

			

			toReturn.PitchEffect = 1.0f + ((curveValue - 1.0f) * currentWobble.PitchFactor);
			toReturn.VolumeEffect = 1.0f + ((curveValue - 1.0f) * currentWobble.VolumeFactor);

			// Each call advances the timer. The wobble ends after one second of frame time
			// regardless of TimeFactor, so the curve is read up to TimeFactor along its time axis.
			m_timeWobbling += Time.deltaTime;

			// If we've exceeded the time we have to perform the wobble...
			if (m_timeWobbling > 1.0f)
			{
				m_applyingWobble = false;
			}

		}

		return toReturn;
	}
}
