/*
 * Plays randomly chosen clips on an AudioSource. Volume and pitch are interpolated by a 0..1
 * control variable, then scaled by the related mixer group's volume, master and per-play volume
 * factors, a random pitch factor and an optional modulator. Settings are reapplied when the
 * control variable or source changes. They are also reapplied when the AudioMixer found in Awake
 * reports a related group change, a subscription that OnDestroy removes.
 */
using UnityEngine;

public class ControlledAudioSource : MonoBehaviour 
{

    #region Editor Variables

	[SerializeField] private AudioClip[] m_audioClips = new AudioClip[0];
    [SerializeField] protected AudioSource m_audioSource = null;
    [SerializeField] private AudioGroup m_relatedGroup = AudioGroup.Airhorns;
    [SerializeField] private float m_minVolume = 1.0f;
    [SerializeField] private float m_maxVolume = 1.0f;
    [SerializeField] protected float m_minPitch = 1.0f;
    [SerializeField] protected float m_maxPitch = 1.0f;
	[SerializeField] protected float m_pitchVarianceLowerBound = 1.0f;
	[SerializeField] protected float m_pitchVarianceUpperBound = 1.0f;
    [SerializeField] protected bool m_loop = false;
    /// <summary>
    /// With the serialized default of 0, every computed volume is 0 until another value is set.
    /// </summary>
    [SerializeField] private float m_masterVolume = 0.0f;
    [SerializeField] protected float m_controlVariable = 0.0f;
	float m_volumeModifier = 1.0f;
	/// <summary>
	/// Rolled again on every SetAudioSourceProperties call and reused by UpdateSource.
	/// </summary>
	float m_randomPitchModifier = 1.0f;

	#endregion

	private AudioMixer m_audioMixer = null;
	private bool m_isPlaying = false;
	ControlledAudioSourceModulator m_modulator;

    #region Properties

	public float ControlVariable 
    { 
        get { return m_controlVariable; } 
        set 
        { 
            // Clamped first, so setting 1.5 stores 1. An unchanged value does not reapply
            // properties, so no new random pitch is rolled.
            value = Mathf.Clamp01(value);
            if(m_controlVariable != value)
            {
                m_controlVariable = value;
                SetAudioSourceProperties();
            }      
        }
    }

    public AudioSource Source
    {
        get { return m_audioSource; }
        set 
        { 
            if(m_audioSource != value)
            {
                m_audioSource = value;
                SetAudioSourceProperties();
            }
        }
    }
	#endregion

	#region Methods

    public void Awake()
	{
		m_audioMixer  = FindObjectOfType(typeof(AudioMixer)) as AudioMixer;
		SetAudioSourceProperties();

		if(m_audioMixer != null)
		{
			m_audioMixer.MixerGroupVolumeChanged += AudioMixerGroupVolumeChanged;
		}
	}

	public void OnDestroy()
	{
		if(m_audioMixer != null)
		{
			m_audioMixer.MixerGroupVolumeChanged -= AudioMixerGroupVolumeChanged;
		}
	} 

	public void Play()
	{
		if(m_audioSource != null && m_audioSource.gameObject.activeInHierarchy)
		{
			// With no clips nothing plays. A looping source starts only when not already flagged
			// as playing, while one-shot clips can overlap on the same source.
			if(m_audioClips.Length > 0)
			{
				int randomClip = Random.Range(0, m_audioClips.Length);

				if(m_loop)
				{
					if(!m_isPlaying)
					{
						m_audioSource.clip = m_audioClips[randomClip];
						m_audioSource.Play();
						m_isPlaying = true;
					}
				}
				else
				{
					m_audioSource.PlayOneShot(m_audioClips[randomClip]);
				}
			}
		}
	}

    public void Play(float controlVariable)
    {
        ControlVariable = controlVariable;
        Play();
    }

    public void Play(float controlVariable, AudioSource onSource)
    {
        Source = onSource;
		// Clearing the flag lets a looping clip start again on the newly given source.
		m_isPlaying = false;
        Play(controlVariable);
    }

    public void Play(float controlVariable, AudioSource onSource, float volumeModifier)
    {
		m_volumeModifier = volumeModifier;
        Play(controlVariable, onSource);
    }
	
	public void UpdateSource(float controlVariable, float volumeModifier, AudioSource source)
	{
		float groupVolume = 1.0f;

		if(m_audioMixer != null)
		{
			groupVolume = m_audioMixer.GetGroupVolume(m_relatedGroup);
		}
		DebugUtils.Assert(source != null, "Null audio source has been passed to UpdateSource.", true);
		if (source != null)
		{
			// Uses the same formula as SetAudioSourceProperties, but for any source and without
			// modulator or loop changes. Example: min 0.2, max 1, control 0.5, group 0.8, master 1
			// and modifier 1 give 0.6 * 0.8 = 0.48.
			source.volume = Mathf.Lerp(m_minVolume, m_maxVolume, controlVariable) * groupVolume * m_masterVolume * volumeModifier;
			source.pitch  = Mathf.Lerp(m_minPitch, m_maxPitch, controlVariable) * m_randomPitchModifier;
		}

	}

	public void Stop()
	{
		m_isPlaying = false;
		m_audioSource.Stop();
	}
	public void AttachModulator(ControlledAudioSourceModulator modulator)
	{
		m_modulator = modulator;
	}
    protected void SetAudioSourceProperties()
    {
        if(m_audioSource != null)
        {
            float pitchModulation = 1.0f;
            float volumeModulation = 1.0f;
			// Curve values are sampled only when properties are reapplied, not every frame. A
			// modulator that has stopped running is detached here and is read again only after
			// another AttachModulator.
			if (m_modulator != null) {
				if (m_modulator.Running) {
					m_modulator.GetValues (out volumeModulation, out pitchModulation);
				} else {
					m_modulator = null;
				}
			}
			float groupVolume = 1.0f;

			if(m_audioMixer != null)
			{
				groupVolume = m_audioMixer.GetGroupVolume(m_relatedGroup);
			}

            m_randomPitchModifier = Random.Range(m_pitchVarianceLowerBound, m_pitchVarianceUpperBound);

            m_audioSource.volume = Mathf.Lerp(m_minVolume, m_maxVolume, m_controlVariable) * groupVolume * m_masterVolume * m_volumeModifier * volumeModulation;
            m_audioSource.pitch = Mathf.Lerp(m_minPitch, m_maxPitch, m_controlVariable) * m_randomPitchModifier * pitchModulation;
            m_audioSource.loop = m_loop;
        }   
    }

	#endregion

	    #region Callbacks OnAudioMixer Events

	    public void AudioMixerGroupVolumeChanged(AudioGroup group, float newVolume)
    {
        // Reapplies only when the mixer treats the changed group as related to this source's
        // group.
        if(m_audioMixer.IsGroupRelated(group, m_relatedGroup))
		{
            SetAudioSourceProperties();		
		}
    }

	#endregion
}
