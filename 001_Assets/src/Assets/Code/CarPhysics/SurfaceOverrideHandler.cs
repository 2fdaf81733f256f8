/*
 * Copies the local user's corner-cutting penalty flag onto the car physics' PenaltySurfaceActive
 * each frame, writing only when the value differs. If no GameSession was valid at Awake, no state
 * is cached and the penalty is held off.
 */
using UnityEngine;
using MicroF1.GameData;

public class SurfaceOverrideHandler : MonoBehaviour 
{
    private CarPhysicsNew m_carPhysics;
    private ICarState m_localCarState;

    public void Awake() {
        m_carPhysics = GetComponent<CarPhysicsNew>();

        if( GameSession.IsValid ) {
            m_localCarState = GameSession.Users.LocalUser;
        }
    }

    public void Update() 
    {		
        // Tests the single penalty bit within the combined state flags.
        bool inPenaltyState = m_localCarState != null && ( m_localCarState.CarState & CarStateFlags.SurfacePenaltyForCornerCutting ) != 0;

        if( inPenaltyState && !m_carPhysics.PenaltySurfaceActive )
        {
            m_carPhysics.PenaltySurfaceActive = true;
        }
        else if( !inPenaltyState && m_carPhysics.PenaltySurfaceActive )
        {
            m_carPhysics.PenaltySurfaceActive = false;
        }
    }
}
