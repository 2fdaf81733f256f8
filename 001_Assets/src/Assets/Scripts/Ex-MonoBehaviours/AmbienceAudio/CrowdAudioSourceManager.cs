/*
 * Reference-counts crowd activations and turns them into a volume fade for two crowd sources and
 * one airhorn source, with the sound itself driven by Legacy_CrowdExcitementManager. The first
 * ActivateCrowdAudio call starts crowd and airhorn playback and sets a fade-in. When the count
 * returns to zero, a fade-out is set instead. Update forwards per-frame crowd and airhorn updates
 * to the manager while the fade modifier is above zero. While a fade is under way, it also scales
 * each source's current volume by the squared modifier.
 */
using UnityEngine;
using System.Collections.Generic;

public class CrowdAudioSourceManager : MonoBehaviour
{
	[SerializeField]
	private AudioSource m_crowdSource1 = null;
	[SerializeField]
	private AudioSource m_crowdSource2 = null;
	[SerializeField]
	private AudioSource m_airhornSource = null;

	public AudioSource CrowdAudioSource1
	{
		get { return m_crowdSource1; }
	}

	public AudioSource CrowdAudioSource2
	{
		get { return m_crowdSource2; }
	}

	public AudioSource AirhornAudioSource
	{
		get { return m_airhornSource; }
	}

	[SerializeField]
	private float m_maxVolumeChange = 0.01f;
	[SerializeField]
	private float m_timeToFade = 2;
	
	/// <summary>
	/// Looked up once in Start, and Update and ActivateCrowdAudio use it without a null check, so
	/// one must exist in the scene.
	/// </summary>
	Legacy_CrowdExcitementManager m_crowdManager = null;

	/// <summary>
	/// One-element lists wrapping the serialized sources, filled in Start because the manager's
	/// play and update methods take lists.
	/// </summary>
	List<AudioSource> m_firstBandAudioSources = new List<AudioSource>();
	List<AudioSource> m_secondBandAudioSources = new List<AudioSource>();
	List<AudioSource> m_airhornAudioSources = new List<AudioSource>();

	/// <summary>
	/// Number of outstanding ActivateCrowdAudio calls; only the change from 0 to 1 starts playback
	/// and only the change from 1 to 0 starts the fade-out.
	/// </summary>
	int m_timesActivated = 0;
	/// <summary>
	/// +1 while fading in, -1 while fading out, 0 when no fade is running.
	/// </summary>
	float m_fadeDirection = 0;
	/// <summary>
	/// Fade progress kept in 0..1; it gates the per-frame manager updates in Update.
	/// </summary>
	float m_currentVolumeModifier = 0;

	void Start()
	{
		m_crowdManager = FindObjectOfType( typeof(Legacy_CrowdExcitementManager) ) as Legacy_CrowdExcitementManager;

		m_firstBandAudioSources.Add( CrowdAudioSource1 );
		m_secondBandAudioSources.Add( CrowdAudioSource2 );
		m_airhornAudioSources.Add( AirhornAudioSource );
	}
	
	void Update()
	{
		// Update sound
		if (m_currentVolumeModifier > 0)
		{
			m_crowdManager.UpdateCrowdAudio( m_firstBandAudioSources, m_secondBandAudioSources );
			m_crowdManager.UpdateAirhorns();
		}
		
		// Update fade amount
		if (Mathf.Abs( m_fadeDirection ) > float.Epsilon)
		{
			// With deltaTime 0.016 and m_timeToFade 2, a fade-in step is 0.008, under the 0.01
			// cap. A fade-out step is -0.008, and Min keeps the negative value, so the cap limits
			// only increases.
			m_currentVolumeModifier += Mathf.Min( m_maxVolumeChange, (m_fadeDirection * Time.deltaTime) / m_timeToFade );
			
			if (m_currentVolumeModifier >= 1)
			{
				m_currentVolumeModifier = 1;
				m_fadeDirection = 0;
			}
			
			if (m_currentVolumeModifier <= 0)
			{
				m_currentVolumeModifier = 0;
				m_fadeDirection = 0;
			}
			
			// Apply fade amount
			float volume = m_currentVolumeModifier * m_currentVolumeModifier;
			CrowdAudioSource1.volume *= volume;
			CrowdAudioSource2.volume *= volume;
			AirhornAudioSource.volume *= volume;
		}
	}
	
	public void ActivateCrowdAudio()
	{
		if (m_timesActivated == 0)
		{
			m_crowdManager.PlayCrowdAudio( m_firstBandAudioSources, m_secondBandAudioSources );
			m_crowdManager.PlayAirhorns( m_airhornAudioSources );
			m_fadeDirection = 1;
		}
		
		++m_timesActivated;
	}
	
	public void DeactivateCrowdAudio()
	{
		// The count is not clamped, so only an exact return to zero starts the fade-out.
		--m_timesActivated;
		
		if (m_timesActivated == 0)
		{
			m_fadeDirection = -1;
		}
	}
	
}
