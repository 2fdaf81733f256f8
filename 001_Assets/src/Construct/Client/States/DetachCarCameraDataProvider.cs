/*
 * Clears the data provider of the scene's car camera on entry, then exits through exit 0.
 */
using UnityEngine;

public class DetachCarCameraDataProvider : HSMStateBehaviour
{
    public DetachCarCameraDataProvider() {}

    private void StateEnter()
    {
        CarCamera cam = FindObjectOfType(typeof(CarCamera)) as CarCamera;
        cam.DataProvider = null;

        StateRequestExit(0);
    }
}
