/*
 * Places a car model under this object and sets its direct children to the "LocalCars" layer, and
 * gives a car camera a default data provider built from this object's CarLap.
 */
using UnityEngine;

/// <summary>
/// Handles the attaching of cameras and the model
/// </summary>
public class GhostViewerCarSetup : MonoBehaviour
{
    private void AttachModel(GameObject model)
    {
        model.transform.parent = transform;
        model.transform.localPosition = Vector3.zero;
        model.transform.localRotation = Quaternion.identity;
        // Only the model's direct children are relabelled; the model root and deeper descendants
        // keep their layers.
        foreach (Transform child in model.transform)
        {
            child.gameObject.layer = LayerMask.NameToLayer("LocalCars");
        }
    }

    private void AttachCamera(CarCamera camera)
    {
        camera.DataProvider = new CarCamera.DefaultDataProvider(GetComponent<CarLap>());
    }
}
