/*
 * Points the scene's CarCamera at a car, either by wrapping a CarLap in the default progress
 * provider or by assigning a given provider. A null CarLap is ignored.
 */
using UnityEngine;

public class CameraBinder : MonoBehaviour
{
    public static void BindCameraTo(CarLap carLap)
    {
        if (carLap != null)
        {
            BindCameraTo(new CarCamera.DefaultDataProvider(carLap));
        }
    }

    public static void BindCameraTo(CarCamera.ITrackProgressProvider provider)
    {
        CarCamera camera                    = (CarCamera)FindObjectOfType(typeof(CarCamera));
        camera.DataProvider                 = provider;
    }
}
