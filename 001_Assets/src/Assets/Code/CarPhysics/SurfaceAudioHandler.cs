/*
 * Drives a looping Fabric surface sound for a car. If the performance settings enable surface
 * audio, Start caches the car's CarPhysicsNew and starts the event; otherwise the cached physics
 * stays null and Update does nothing. Each Update picks one surface among those the physics
 * reports, where the lower Priority value wins. On a timer it then sends that surface's audio ID,
 * the forward speed and a 0 to 1 skid amount as event parameters. OnDestroy posts the stop.
 */
using UnityEngine;

[RequireComponent(typeof(CarPhysicsNew))]
public class SurfaceAudioHandler : MonoBehaviour {

    [SerializeField]
    private string m_surfaceEventName = "Surfaces/Surface";
	[SerializeField]
    private string m_surfaceTypeParamName = "SurfaceID";
	[SerializeField]
    private string m_carSpeedParamName = "Speed";
	[SerializeField]
    private string m_carSkiddingParamName = "Skid";
    [SerializeField]
    private float m_maxSkidTreshold = 25.0f;

    private CarPhysicsNew   m_carPhysics;
    /// <summary>
    /// Seconds between parameter sends. Start overwrites it from the performance settings.
    /// </summary>
    private float           m_audioUpdateTime = 0.06f;
    private float           m_audioUpdateTimer;

	void Start () 
    {
        if( ScaledPerformanceManager.CurrentSettings.CarSurfaceAudioEnabled )
        {
            m_carPhysics = GetComponent<CarPhysicsNew>();
            Fabric.EventManager.Instance.PostEvent( m_surfaceEventName, Fabric.EventAction.PlaySound, gameObject );
        }

        // Read even when surface audio is disabled.
        m_audioUpdateTime = ScaledPerformanceManager.CurrentSettings.CarAudioUpdateRate;
        m_audioUpdateTimer = m_audioUpdateTime;		
	}

    public void Update ()
    {
        if (m_carPhysics != null)
        {
            // Begins with the first entry, which may be null. A later entry replaces it when the
            // current pick has no type or the later entry has a strictly lower Priority, so ties
            // keep the earlier entry.
            CarSurface.Surface activeSurface = m_carPhysics.CurrentSurfaces[0];

            for (int i = 1; i < m_carPhysics.CurrentSurfaces.Length; ++i)
            {
                if (m_carPhysics.CurrentSurfaces[i] != null && m_carPhysics.CurrentSurfaces[i].m_type != null)
                {
                    if (activeSurface == null || activeSurface.m_type == null || m_carPhysics.CurrentSurfaces[i].m_type.Priority < activeSurface.m_type.Priority)
                    {
                        activeSurface = m_carPhysics.CurrentSurfaces[i];
                    }
                }
            }

            // Don't process if no surface could be determined
            if (activeSurface != null && activeSurface.m_type != null)
            {
                // An explicit cast, so this throws if the physics component does not implement the
                // interface.
                INormalisedGroundSpeedSource speedSource = (INormalisedGroundSpeedSource)m_carPhysics;

                // Counts down and sends once the timer reaches zero, then rearms it. A rate of
                // zero or less leaves the timer non-positive, so nothing is sent.
                if (m_audioUpdateTimer > 0)
                {
                    m_audioUpdateTimer -= Time.deltaTime;
                    if (m_audioUpdateTimer <= 0)
                    {
                        // The skid ratio is clamped to 0 to 1, so a Skidding of 50 sends 1.
                        SendFabricEventParameters( activeSurface.m_type.FabricAudioID, speedSource.ForwardSpeed, Mathf.Clamp01( m_carPhysics.Skidding / m_maxSkidTreshold ) );
                        m_audioUpdateTimer = m_audioUpdateTime;
                    }
                }
            }
        }
    }

    private void OnDestroy()
    {
        // Posted even when Start never began playback because surface audio was disabled.
        Fabric.EventManager.Instance.PostEvent( m_surfaceEventName, Fabric.EventAction.StopSound, gameObject );
    }

    private void SendFabricEventParameters ( int surfaceAudioID, float carSpeed, float carSkidding )
    {
        // The surface ID is converted to float because all three parameters are set as floats.
        Fabric.EventManager.Instance.SetParameter( m_surfaceEventName, m_surfaceTypeParamName, (float)surfaceAudioID, gameObject );
        Fabric.EventManager.Instance.SetParameter( m_surfaceEventName, m_carSpeedParamName, carSpeed, gameObject );
        Fabric.EventManager.Instance.SetParameter( m_surfaceEventName, m_carSkiddingParamName, carSkidding, gameObject );
    }
}
