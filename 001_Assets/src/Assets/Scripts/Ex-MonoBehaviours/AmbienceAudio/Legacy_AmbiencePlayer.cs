/*
 * Loops randomly chosen clips from a selected bank by alternating two audio sources. ChangeBank
 * picks a bank by enum index into m_ambiences and starts a clip. While IsPlaying is set, Update
 * starts the next clip m_fadeTime before the current one ends and sets both sources' volumes. When
 * not playing, it fades both out and stops them. SetVolume scales every volume by the current
 * bank's mixer group volume, so a bank must be chosen before playback. Time steps are capped at
 * 1/60 s.
 */
using UnityEngine;

public class Legacy_AmbiencePlayer : MonoBehaviour
{
	/// <summary>
	/// Values are cast to indices into m_ambiences, so the array order must match this declaration
	/// order.
	/// </summary>
	public enum AmbienceBankType
	{
		Invalid = -1,

		FrontendMain,
		FrontendHQ,
		FrontendHQGarage,
		FrontendPitGarage,
		FrontendGeneral,

		InRace,

		Loading,
	}

	private static AudioMixer s_mixer = null;

	[SerializeField]
	private Legacy_AmbienceBank[]		m_ambiences = null;
	[SerializeField]
	private AudioSource[]				m_audioSources = null;
	[SerializeField]
	private float						m_fadeTime = 1.0f;
	[SerializeField]
	private bool						m_isPlaying = false;

	[SerializeField]
	private AnimationCurve				m_crossFadeCurve = null;

	// Local variables
	private int				m_currentSourceIndex = 1;
	private AudioSource		m_fadeInSource = null;
	private AudioSource		m_fadeOutSource = null;
	private float			m_timeTillChangeSound = 0.0f;
	private float			m_timeSinceSoundChange = 0.0f;
	
	// Per-Bank Variables
	private AmbienceBankType	m_currentBankType = AmbienceBankType.Invalid;
	private Legacy_AmbienceBank		m_currentBank = null;
	private int					m_currentSound = 0;

	// Fade
	private bool m_objectValid = true;
	private bool m_fadingSources = false;
	private float m_timeFading = 0.0f;

	private bool m_bankChanged = false;

	/// <summary>
	/// Caps each time increment at one 1/60 s frame, so a long frame cannot skip most of a fade.
	/// </summary>
	private const float m_cMaxTimeIncrement = 0.0166666688f;

	public bool IsPlaying
	{
		get { return m_isPlaying; }
		set { m_isPlaying = value; }
	}

	private AmbienceBankType CurrentBankType
	{
		get { return m_currentBankType; }
	}

	void Start()
	{
		if (s_mixer == null)
		{
			s_mixer = FindObjectOfType(typeof(AudioMixer)) as AudioMixer;
		}

		if (m_audioSources.Length != 2)
		{
			DebugUtils.Assert("Must be two audio sources attached to this object (AmbiencePlayer).");
			m_objectValid = false;
			return;
		}

		m_fadeInSource	= m_audioSources[0];
		m_fadeOutSource = m_audioSources[1];

		m_fadeInSource.volume = 0;
		m_fadeOutSource.volume = 0;
	}

	void Update()
	{
		if(!m_objectValid)
			return;

		if (m_isPlaying)
		{
			if (m_fadeInSource.isPlaying || m_fadeOutSource.isPlaying)
			{
				// The next clip starts m_fadeTime before the current one ends, so the two sources
				// overlap.
				if (m_timeSinceSoundChange >  m_timeTillChangeSound)
				{
					PlayNextSound();
				}

				UpdateSources();

			}
			else
			{
				// Nothing is playing, on first start or after a clip ran out, so the next clip
				// starts at once from silence.
				m_fadeInSource.volume = 0;
				m_fadeOutSource.volume = 0;
				PlayNextSound();
			}
			
			m_timeSinceSoundChange += Mathf.Min(Time.deltaTime, m_cMaxTimeIncrement);
		}
		else
		{
			// Zeroed so that, if playing resumes while a source is still sounding, the next clip
			// starts immediately.
			m_timeTillChangeSound = 0;

			// Latch that restarts the fade timer only once per stop; FadeSources clears it after
			// stopping both sources.
			if (m_fadingSources == false)
			{
				m_timeFading = 0.0f;
				m_fadingSources = true;
			}

			FadeSources();

			m_timeFading += Mathf.Min(Time.deltaTime, m_cMaxTimeIncrement);
		}
	}

	public void ChangeBank(AmbienceBankType newBank)
	{
		if (CurrentBankType != newBank)
		{
			m_currentBankType = newBank;
			// The enum value must be a valid index into m_ambiences.
			m_currentBank = m_ambiences[ (int)newBank ];

			PlayNextSound();

			// Set after PlayNextSound, which clears it. Only the clip started by a bank change
			// gets the curve cross-fade, and routine clip changes switch volumes instantly.
			m_bankChanged = true;
		}
	}

	private void PlayNextSound()
	{
		if (m_currentBank.BankSounds.Length > 1)
		{
			int currSound = m_currentSound;

			// Re-rolls until a different clip comes up, so a bank with several clips does not
			// repeat one back to back.
			while (currSound == m_currentSound)
			{
				m_currentSound = Random.Range( 0, m_currentBank.BankSounds.Length );
			}

		}
		else
		{
			m_currentSound = 0;
		}

		AudioClip nextSound = m_currentBank.BankSounds[m_currentSound];

		DebugUtils.Assert(nextSound.length > m_fadeTime, "Sound trying to be played is less than fade time!");

		m_timeSinceSoundChange = 0.0f;
		// A 10 s clip with a 1 s fade schedules the change after 9 s.
		m_timeTillChangeSound = Mathf.Max(0.0f, nextSound.length - m_fadeTime);

		m_fadeOutSource	= m_audioSources[m_currentSourceIndex];
		m_currentSourceIndex = (m_currentSourceIndex == 0)?1:0;
		m_fadeInSource = m_audioSources[m_currentSourceIndex];

		m_fadeInSource.clip = nextSound;
		m_fadeInSource.pitch = Random.Range( m_currentBank.PitchLowerBound, m_currentBank.PitchUpperBound );
		m_fadeInSource.Play();

		m_bankChanged = false;
	}

	private void UpdateSources()
	{
		if (m_bankChanged == true)
		{
			// At 0.5 s into a 1 s fade, t is 0.5. The incoming source takes curve(0.5) and the
			// outgoing source takes curve(0.5) too.
			float t = m_timeSinceSoundChange / m_fadeTime;

			if (t > 1.0f)
			{
				SetVolume(m_fadeInSource, 1.0f);
				SetVolume(m_fadeOutSource, 0.0f);
			}
			else
			{
				float fadeInVolume	= m_crossFadeCurve.Evaluate( t );
				float fadeOutVolume	= m_crossFadeCurve.Evaluate( 1.0f - t );

				SetVolume(m_fadeInSource, fadeInVolume);
				SetVolume(m_fadeOutSource, fadeOutVolume);
			}
		}
		else
		{
			SetVolume(m_fadeInSource, 1.0f);
			SetVolume(m_fadeOutSource, 0.0f);
		}
	}

	private void FadeSources()
	{
		if (m_fadeOutSource.isPlaying || m_fadeInSource.isPlaying)
		{
			// Both sources take curve(1 - t), starting from curve(1) and reaching curve(0) at t =
			// 1, after which both are stopped.
			float t = m_timeFading / (m_fadeTime);

			if (t > 1.0f)
			{
				m_fadeInSource.Stop();
				m_fadeOutSource.Stop();

				SetVolume( m_fadeInSource, 0.0f );
				SetVolume( m_fadeOutSource, 0.0f );

				m_fadingSources = false;
			}
			else
			{
				float t2 = 1.0f - t;

				float fadeVolume	= m_crossFadeCurve.Evaluate( t2 );

				SetVolume( m_fadeInSource, fadeVolume );
				SetVolume( m_fadeOutSource, fadeVolume );
			}
		}
	}

	private void SetVolume( AudioSource source, float volume )
	{
		// Shared mixer found in Start; the current bank's group sets the ceiling for every volume.
		float groupVolume = s_mixer.GetGroupVolume(m_currentBank.RelatedGroup);

		source.volume = volume * groupVolume;
	}

}
