/*
 * Spawns the car at the scene's high-res car spawn point when there is one, then leaves by exit 0.
 */
using UnityEngine;

public class SpawnHighResCar : HSMStateBehaviour
{
    public void StateEnter()
    {
        HighResCarSpawn spawnPoint = GameObject.FindObjectOfType(typeof(HighResCarSpawn)) as HighResCarSpawn;
        if (spawnPoint != null)
            spawnPoint.SpawnCar();

        StateRequestExit(0);
    }
}
