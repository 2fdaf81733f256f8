/*
 * Turns car entry and exit notifications into reference-counted activate and deactivate calls on
 * the scene's CrowdAudioSourceManager, except in custom and licensed time trials, where Start
 * leaves the manager reference null so both notifications do nothing.
 */
using UnityEngine;

public class Legacy_GrandstandAudioEffect : AudioEffect
{
	protected CrowdAudioSourceManager m_crowdSourceManager = null;
	
	public void Start()
	{
		if (GameSession.RaceState.RaceStateType != Master.Operations.RaceStateType.CustomTimeTrial && GameSession.RaceState.RaceStateType != Master.Operations.RaceStateType.LicensedTimeTrial)
		{
			InitialiseEffect();
			
			m_crowdSourceManager = FindObjectOfType( typeof(CrowdAudioSourceManager) ) as CrowdAudioSourceManager;
		}
	}
	
	public override void NotifyCarEntered( CarPhysicsNew car, Vector3 velocity )
	{
		if (m_crowdSourceManager != null)
		{
			m_crowdSourceManager.ActivateCrowdAudio();
		}
	}
	
	public override void NotifyCarExited( CarPhysicsNew car, Vector3 velocity )
	{
		if (m_crowdSourceManager != null)
		{
			m_crowdSourceManager.DeactivateCrowdAudio();
		}
	}
}
