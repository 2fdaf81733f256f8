/*
 * Keeps audio sources scaled by one mixer group's volume. Awake records each source's starting
 * volume and subscribes to the shared mixer's change event. On any related group change, each
 * source is set to its recorded volume times the group's current volume.
 */
using UnityEngine;

public class Legacy_AudioMixerRelay : MonoBehaviour
{
	private static AudioMixer s_mixer = null;

	[SerializeField]
	private AudioGroup m_relevantGroup = AudioGroup.Airhorns;
	[SerializeField]
	private AudioSource[] m_relevantSources = null;
	/// <summary>
	/// Parallel to m_relevantSources; left null when that array is empty, in which case the update
	/// loop does not run.
	/// </summary>
	private float[] m_initialVolumes = null;

	private static AudioMixer Mixer
	{
		get
		{
			if (s_mixer == null)
			{
				s_mixer = FindObjectOfType(typeof(AudioMixer)) as AudioMixer;
			}
			return s_mixer;
		}
	}

	public void Awake()
	{
		if (m_relevantSources.Length > 0)
		{
			m_initialVolumes = new float[m_relevantSources.Length];

			for (int i = 0; i < m_relevantSources.Length; ++i)
			{
				m_initialVolumes[i] = m_relevantSources[i].volume;
			}
		}

		Mixer.MixerGroupVolumeChanged += OnMixerGroupVolumeChanged;
	}

	public void OnDestroy()
	{
		if (Mixer != null)
		{
			Mixer.MixerGroupVolumeChanged -= OnMixerGroupVolumeChanged;
		}
	}

	private void OnMixerGroupVolumeChanged(AudioGroup group, float newVolume)
	{
		if (Mixer.IsGroupRelated( m_relevantGroup, group ))
		{
			float activeGroupVolume = Mixer.GetGroupVolume( m_relevantGroup );

			for (int i = 0; i < m_relevantSources.Length; ++i)
			{
			   m_relevantSources[i].volume = m_initialVolumes[i] * activeGroupVolume;
			}
		}
	}
}
