/*
 * Sets the spawned high-res car's view to the current challenge's driver id, skipping this if the
 * car has no CarModel, then exits.
 */
using UnityEngine;

public class SetHighResCarDriver : HSMStateBehaviour
{
    public SetHighResCarDriver()
    {
    }

    private void StateEnter()
    {
        HighResCarIndex index = FindObjectOfType(typeof(HighResCarIndex)) as HighResCarIndex;
        CarModel model = index.Spawner.SpawnedCar.GetComponent<CarModel>();
        
        if(model != null)
        {
            model.View = ChallengeContext.CurrentChallenge.DriverID;
        }

        StateRequestExit(0);
    }
}
