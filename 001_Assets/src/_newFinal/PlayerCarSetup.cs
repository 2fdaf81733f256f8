/*
 * Wires up a local player car. It parents a model at this object's origin on the LocalCars layer
 * and passes it to CarPhysicsNew for wheel setup. It also points CarControl and a CarCamera at
 * this car and gives CarControl an instantiated arrow. RequireComponent guarantees the components
 * these GetComponent calls use.
 */
using UnityEngine;

[RequireComponent(typeof(CarControl))]
[RequireComponent(typeof(CarPhysicsNew))]
[RequireComponent(typeof(CarLap))]
public class PlayerCarSetup : MonoBehaviour
{
    [SerializeField]
    private GameObject m_magicArrowPrefab;

    private void AttachModel(GameObject model)
    {
        model.transform.parent              = transform;
        model.transform.localPosition       = Vector3.zero;
        model.transform.localRotation       = Quaternion.identity;

        // Only the model's direct children are moved to the layer, not deeper descendants.
        foreach (Transform child in model.transform)
        {
            child.gameObject.layer = LayerMask.NameToLayer("LocalCars");     
        }

        GetComponent<CarPhysicsNew>().SetupWheels(model);
    }

    private void AttachCamera(CarCamera camera)
    {
        GetComponent<CarControl>().GameCamera   = camera.camera;
        camera.DataProvider                     = new CarCamera.DefaultDataProvider(GetComponent<CarLap>());
    }

    private void AttachMagicArrow()
    {
        GameObject arrowObject = Instantiate(m_magicArrowPrefab) as GameObject;
        if (arrowObject != null)
        {
            MagicArrow arrow = arrowObject.GetComponent<MagicArrow>();
            GetComponent<CarControl>().Arrow = arrow;
        }
    }
}
