/*
 * At load, creates one engine audio generator for a car if low-spec spawning is allowed or the
 * settings enable other-car audio. The generator is placed at the origin of the car physics
 * object, or of the ghost context when physics is absent, and uses it as speed source. The spawner
 * then removes itself.
 */
using UnityEngine;

public class EngineAudioSpawner : MonoBehaviour 
{

	[SerializeField] EngineAudioGenerator m_generatorPrefab = null;
	[SerializeField] CarPhysicsNew 		  m_carPhysics = null;
	[SerializeField] GhostPlaybackContext m_ghostContext = null;
	[SerializeField] bool				  m_spawnOnLowSpec = true;
	void Awake()
	{
		if(m_spawnOnLowSpec || ScaledPerformanceManager.CurrentSettings.EnableOtherCarAudio)
		{
			Transform  parent = m_carPhysics != null ? m_carPhysics.transform : m_ghostContext.transform;
			INormalisedGroundSpeedSource speedSource = m_carPhysics as INormalisedGroundSpeedSource ?? m_ghostContext as INormalisedGroundSpeedSource;
			var newSyncEngine = Instantiate(m_generatorPrefab) as EngineAudioGenerator;
			newSyncEngine.transform.parent = parent;
			newSyncEngine.transform.localPosition = Vector3.zero;
			newSyncEngine.transform.localRotation = Quaternion.identity;
			newSyncEngine.SpeedSource = speedSource;
		}
	        Destroy(this);
	}
}
