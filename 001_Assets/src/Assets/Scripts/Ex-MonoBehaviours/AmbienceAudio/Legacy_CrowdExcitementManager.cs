/*
 * Drives crowd audio from one excitement value clamped to 0..1. Three ExcitementBands each wrap a
 * ControlledAudioSource, and two adjacent bands are active at once, chosen by whether excitement
 * exceeds the idle band's maximum. The first source list plays through the lower band and the
 * second through the upper. Each frame UpdateCrowdAudio cross-fades the pair by excitement's
 * position within the lower band, replays when the pair changes and silences the band left out.
 * Airhorn calls are forwarded to a Legacy_AirhornHandler.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class ExcitementBand
{
	[SerializeField]
	private float	m_minExcitementLevel = 0;
	[SerializeField]
	private float	m_maxExcitementLevel = 1;
	[SerializeField]
	private ControlledAudioSource m_sounds = null;

	public float MinExcitement
	{
		get { return m_minExcitementLevel; } 
	}

	public float MaxExcitement
	{
		get { return m_maxExcitementLevel; }
	}

	/// <summary>
	/// Pairs a source with its remaining start delay; a band holds each source at most once.
	/// </summary>
	class AudioSourceWithDelay
	{
		public AudioSourceWithDelay( AudioSource source, float delay )
		{
			Source = source;
			Delay = delay;
		}

		public AudioSource Source { get; set; }
		public float Delay { get; set; }
	}
	List<AudioSourceWithDelay> m_sourcesWithDelay = new List<AudioSourceWithDelay>();

	public void Play( List<AudioSource> sources, float maxDelay )
	{
		for ( int i = 0; i < sources.Count; ++i )
		{
			AudioSource source = sources[ i ];

			if (m_sourcesWithDelay.Any( aswd => aswd.Source == source ) == false)
			{
				// A random delay in [0, maxDelay] staggers when the sources start.
				m_sourcesWithDelay.Add(new AudioSourceWithDelay(source, Random.Range(0.0f, maxDelay)));
			}
		}
	}

	public void Stop( List<AudioSource> sources )
	{
		for (int i = 0; i < sources.Count; ++i)
		{
			AudioSource source = sources[i];
			source.Stop();

			// Find gives null for a source this band does not hold, and removing null from the
			// list does nothing.
			m_sourcesWithDelay.Remove(m_sourcesWithDelay.Find(a => a.Source == source));
		}
	}

	public void UpdateBand( float excitementLevel, float volumeModifier )
	{
		// Unclamped. With min 0.3 and max 0.7, excitement 0.5 gives 0.5 and excitement 0.1 gives
		// -0.5.
		float level = (excitementLevel - m_minExcitementLevel) / (m_maxExcitementLevel - m_minExcitementLevel);

		for (int i = 0; i < m_sourcesWithDelay.Count; ++i)
		{
			AudioSourceWithDelay currentSource = m_sourcesWithDelay[i];

			// Sources whose delay has run out get volume updates; waiting sources count down and
			// start playing on the frame their delay reaches zero.
			if (currentSource.Delay <= 0)
			{
				m_sounds.UpdateSource( level, volumeModifier, currentSource.Source );
			}
			else
			{
				currentSource.Delay -= Time.deltaTime;

				if (currentSource.Delay <= 0)
				{
					m_sounds.Play( level, currentSource.Source, volumeModifier );
				}
			}
		}
	}

	public void LeavingRace()
	{
		// Drops tracked sources without stopping them.
		m_sourcesWithDelay.Clear();
	}
}

public class Legacy_CrowdExcitementManager : MonoBehaviour 
{
	[SerializeField]
	private ExcitementBand m_idleBand = null;
	[SerializeField]
	private ExcitementBand m_excitedBand = null;
	[SerializeField]
	private ExcitementBand m_veryExcitedBand = null;

	[SerializeField]
	private Legacy_AirhornHandler m_airhorns;

  
	[SerializeField]
	private float			m_excitementLevel = 0; 
	[SerializeField]
	private float			m_maxDelay = 1.0f;
	[SerializeField]
	private AnimationCurve m_raceStartExcitement = AnimationCurve.Linear( 0.0f, 1.0f, 5.0f, 0.0f );
	[SerializeField]
	private AnimationCurve m_raceFadeExcitement = AnimationCurve.Linear( 0.0f, 0.0f, 2.0f, 1.0f );
	[SerializeField]
	private AnimationCurve m_raceEventFadeExcitement = AnimationCurve.Linear( 0.0f, 0.0f, 2.0f, 1.0f );
	
	[SerializeField]
	private float m_startFadeExcitementTimer = 2.0f;

	/// <summary>
	/// Index 0 is the lower band of the active pair and index 1 the upper.
	/// </summary>
	private ExcitementBand[] m_activeBands = new ExcitementBand[2];

	public AnimationCurve RaceStartExcitement
	{
		get { return m_raceStartExcitement; }
	}

	public AnimationCurve RaceFadeExcitement
	{
		get { return m_raceFadeExcitement; }
	}

	public AnimationCurve RaceEventFadeExcitement
	{
		get { return m_raceEventFadeExcitement; }
	}
	
	public float StartExcitementFadeTimer
	{
		get{ return m_startFadeExcitementTimer;}
	}

	public float ExcitementLevel
	{
		get
		{
			return m_excitementLevel;
		}

		set
		{
			m_excitementLevel = Mathf.Clamp01( value );
		}
	}

	public void PlayCrowdAudio( List<AudioSource> firstCrowdSources, List<AudioSource> secondCrowdSources )
	{
		DebugUtils.Assert( firstCrowdSources.Count == secondCrowdSources.Count, "Mismatch between audio sources passed." );

		SelectBands( out m_activeBands[0], out m_activeBands[1] );

		m_activeBands[0].Play( firstCrowdSources, m_maxDelay );
		m_activeBands[1].Play( secondCrowdSources, m_maxDelay );		
	}

	public void UpdateCrowdAudio( List<AudioSource> firstCrowdSources, List<AudioSource> secondCrowdSources )
	{
		// Get bands
		ExcitementBand firstNewBand = null;
		ExcitementBand secondNewBand = null;
		SelectBands( out firstNewBand, out secondNewBand );

		// Check bands
		if (firstNewBand != m_activeBands[0])
		{
			PlayCrowdAudio( firstCrowdSources, secondCrowdSources );
			return;
		}

		// Calculate normalised excitement level
		float normalised = Mathf.Clamp01((ExcitementLevel - m_activeBands[0].MinExcitement) / (m_activeBands[0].MaxExcitement - m_activeBands[0].MinExcitement));

		float fade = 1.0f - normalised * normalised;
		float fade2 = 1.0f - (1.0f-normalised) * (1.0f-normalised);
		
		m_activeBands[0].UpdateBand( ExcitementLevel, fade );
		m_activeBands[1].UpdateBand( ExcitementLevel, fade2 );

		// The band outside the pair may still hold the sources from an earlier pair, so it is
		// updated at zero volume to silence them.
		if (m_activeBands[0] == m_idleBand)
		{
			m_veryExcitedBand.UpdateBand( 0.0f, 0.0f );
		}
		else
		{
			m_idleBand.UpdateBand( 0.0f, 0.0f );
		}
	}

	public void PlayAirhorns( List<AudioSource> sources )
	{
		m_airhorns.Activate( sources, ExcitementLevel );
	}

	public void UpdateAirhorns()
	{
		m_airhorns.UpdateAirhorns( ExcitementLevel );
	}

	public void StopAirhorns()
	{
		m_airhorns.Deactivate();
	}

	public void StopCrowdAudio( List<AudioSource> sources )
	{
		m_idleBand.Stop( sources );
		m_excitedBand.Stop( sources );
		m_veryExcitedBand.Stop( sources );
	}

	public void LeavingRace()
	{
		m_idleBand.LeavingRace();
		m_excitedBand.LeavingRace();
		m_veryExcitedBand.LeavingRace();
	}
	
	private void SelectBands( out ExcitementBand firstBand, out ExcitementBand secondBand )
	{
		// Excitement exactly equal to the idle maximum still selects the idle pair.
		if (ExcitementLevel > m_idleBand.MaxExcitement)
		{
			firstBand = m_excitedBand;
			secondBand = m_veryExcitedBand;
		}
		else
		{
			firstBand = m_idleBand;
			secondBand = m_excitedBand;
		}
	}
}
