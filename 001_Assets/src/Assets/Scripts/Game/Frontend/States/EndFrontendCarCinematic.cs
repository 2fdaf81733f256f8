/*
 * On entry, turns the in-game car camera back on, hides the high-res frontend car and exits
 * through exit 0.
 */
using UnityEngine;

public class EndFrontendCarCinematic : HSMStateBehaviour
{
    public EndFrontendCarCinematic()
    {
    }

    private void StateEnter()
    {
        HighResCarIndex carIndex = FindObjectOfType(typeof(HighResCarIndex)) as HighResCarIndex;
        CarCamera carCamera = FindObjectOfType(typeof(CarCamera)) as CarCamera;
        carCamera.camera.enabled = true;

        carIndex.Hide();

        StateRequestExit(0);
    }
}
