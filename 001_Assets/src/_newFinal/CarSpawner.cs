using UnityEngine;
using MicroF1.GameData;

/// <summary>
/// Sits under the track (or the ghost viewer's framework) and builds cars: the car's behaviour prefab (physics, control,
/// lap tracking) with a model attached, the driver's view on the model, the handling data, the track's waypoints and the race
/// camera. The car's components take these through the messages AttachModel, AttachHandlingModel, AttachWaypoints,
/// AttachCamera and Spawned.
/// </summary>
public class CarSpawner : MonoBehaviour
{
    public GameObject SpawnCar(GameObject model, PlayerCarSetup carBehaviour, CarPhysicsPropertiesAsset handling, int driverId)
    {
        return SpawnCar(model, carBehaviour, transform.position, transform.rotation, handling, driverId);
    }

    // the ghost viewer's car: the team's model at that level of detail (its prefab name ends in "Lod")
    public GameObject SpawnCar(LicensedTeam team, int lod, Component carBehaviour, int driverId, CarPhysicsProperties.Data handling)
    {
        GameObject model = Instantiate(Resources.Load(team.PrefabName + lod)) as GameObject;
        return SpawnCar(model, carBehaviour, transform.position, transform.rotation, handling, driverId);
    }

    public GameObject SpawnCar(GameObject model, Component carBehaviour, Vector3 position, Quaternion rotation, CarPhysicsPropertiesAsset handling, int driverId)
    {
        return SpawnCar(model, carBehaviour, position, rotation, handling != null ? handling.PhysicsData : null, driverId);
    }

    private GameObject SpawnCar(GameObject model, Component carBehaviour, Vector3 position, Quaternion rotation, CarPhysicsProperties.Data handling, int driverId)
    {
        GameObject car = Instantiate(carBehaviour.gameObject, position, rotation) as GameObject;
        car.transform.parent = transform;

        CarModel carModel = model.GetComponent<CarModel>();
        if (carModel != null)
        {
            carModel.View = driverId;
        }
        car.BroadcastMessage("AttachModel", model, SendMessageOptions.DontRequireReceiver);
        if (handling != null)
        {
            car.SendMessage("AttachHandlingModel", handling, SendMessageOptions.DontRequireReceiver);
        }

        car.SendMessage("AttachWaypoints", FindObjectOfType(typeof(WaypointController)), SendMessageOptions.DontRequireReceiver);

        CarCamera carCamera = FindObjectOfType(typeof(CarCamera)) as CarCamera;
        if (carCamera != null)
        {
            car.BroadcastMessage("AttachCamera", carCamera, SendMessageOptions.DontRequireReceiver);
        }
        car.SendMessage("Spawned", SendMessageOptions.DontRequireReceiver);
        return car;
    }
}
