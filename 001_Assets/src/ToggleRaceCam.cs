/*
 * State that turns the CarCamera's camera on or off, using the static "On" value (default true),
 * and then exits immediately.
 */
using UnityEngine;

public class ToggleRaceCam : HSMStateBehaviour
{
    private const bool c_defaultCamState        = true;
    private const string c_camStaticStateKey    = "On";

    private bool m_camOn = c_defaultCamState;

    private void StateLoaded()
    {
        m_camOn = GetStaticStateSafe<bool>(c_camStaticStateKey, c_defaultCamState);
    }

    private void StateEnter()
    {
        CarCamera carCam = FindObjectOfType(typeof(CarCamera)) as CarCamera;
        // Without a CarCamera, nothing changes, but the state still exits.
        if (carCam != null)
        {
            carCam.camera.enabled = m_camOn;
        }

        StateRequestExit(HsmExitReason.Normal);
    }
}
