/*
 * Hands the player's presentation over to a ghost car and back, through private handlers whose
 * names match the two constants. SwitchToGhost hides the player model, moves the arrow onto the
 * ghost and disables player control. It also reparents the engine audio under the ghost, taking
 * speed from the ghost's GhostPlaybackContext. SwitchToPlayer shows the model, returns the arrow
 * and control to the player, and reparents the audio back with CarPhysicsNew as its speed source.
 * SwitchToGhost must run first, because it is what finds the engine audio generator.
 */
using UnityEngine;

public class GhostBitSwitcher : MonoBehaviour
{
    public const string c_switchToGhostName = "SwitchToGhost";
    public const string c_switchToPlayerName = "SwitchToPlayer";

    EngineAudioGenerator m_audioGenerator;
    SurroundingAudioController m_audioController;
    CarModel m_carModel;
    
    CarControl m_carControl;

    void Start()
    {
        m_audioController = GetComponentInChildren<SurroundingAudioController>();
        m_carModel = GetComponentInChildren<CarModel>();

        m_carControl = GetComponent<CarControl>();
    }

    void SwitchToGhost(GameObject ghost)
    {
        // Only on the first switch is the generator found and the ghost's own engine audio
        // destroyed, so a later, different ghost keeps its audio component.
        if (m_audioGenerator == null)
        {
            m_audioGenerator = GetComponentInChildren<EngineAudioGenerator>();
            EngineAudioGenerator ghostAudio = ghost.GetComponentInChildren<EngineAudioGenerator>();

            if (ghostAudio != null)
            {
                Destroy(ghostAudio);
            }
        }

        m_carModel.SetRender(false);

        GhostArrowControl arrowControl = ghost.GetComponent<GhostArrowControl>();
        arrowControl.Arrow = m_carControl.Arrow;
        // The arrow is made fully transparent and flagged as ghost-controlled while it is parented
        // to the ghost.
        arrowControl.Arrow.Alpha = 0.0f;
        arrowControl.Arrow.GhostControl = true;

        m_carControl.CarNoseOverride = arrowControl.CarNose;
        m_carControl.ControlEnabled = false;
        m_audioController.transform.parent = ghost.transform;
        m_audioController.transform.localPosition = Vector3.zero;
        m_audioController.transform.localRotation = Quaternion.identity;

        m_audioGenerator.transform.parent = ghost.transform;
        m_audioGenerator.transform.localPosition = Vector3.zero;
        m_audioGenerator.transform.localRotation = Quaternion.identity;

        m_audioGenerator.SpeedSource = ghost.GetComponent<GhostPlaybackContext>();
    }

    void SwitchToPlayer(GameObject ghost)
    {
        m_carModel.SetRender(true);

        GhostArrowControl arrowControl = ghost.GetComponent<GhostArrowControl>();
        // The arrow is read back from the ghost before that reference is cleared below. Setting it
        // to null does not reparent it.
        m_carControl.Arrow = arrowControl.Arrow;

        m_carControl.CarNoseOverride = null;
        arrowControl.Arrow.GhostControl = false;
        arrowControl.Arrow = null;
        m_carControl.ControlEnabled = true;

        m_audioController.transform.parent = transform;
        m_audioController.transform.localPosition = Vector3.zero;
        m_audioController.transform.localRotation = Quaternion.identity;

        m_audioGenerator.transform.parent = transform;
        m_audioGenerator.transform.localPosition = Vector3.zero;
        m_audioGenerator.transform.localRotation = Quaternion.identity;

        m_audioGenerator.SpeedSource = GetComponent<CarPhysicsNew>();
    }
}
