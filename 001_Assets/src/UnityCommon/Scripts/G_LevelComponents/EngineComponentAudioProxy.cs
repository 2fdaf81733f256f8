/*
 * Loads the engine audio prefab chosen for the local user's car and attaches the result under the
 * car root, or under this object when no root is set.
 */
using UnityEngine;
using Master.Shared;

public class EngineComponentAudioProxy : ComponentAudioProxy 
{
	#region Constants
		
	const string c_engineAudioKey = "EngineAudio";
	const string c_defaultEngineName = "Engine_Audio_Renault";

	#endregion

	#region Variables

	[SerializeField] GameObject m_carRoot = null;

	#endregion

	#region Methods
	
	protected override void OnComponentAudioLoaded(GameObject go, params object [] parameters)
	{
		if(m_carRoot != null)
		{
			go.transform.parent = m_carRoot.transform;
		}
		else
		{
			go.transform.parent = transform;
		}
		
		go.name = c_engineAudioKey;
		go.transform.localPosition = new Vector3(0, 0, 0);
	}


    protected override string GetPrefabName()
    {
        var raceState = GameSession.RaceState;
		
		if (raceState != null)
		{
            // Matches the available car whose CarID equals the local user's. If there is no race
            // state, no match or an empty engine audio name, the default prefab name is used.
            CarProxy playerCar = GameSession.RaceState.AvailableCars.Find(
                (CarProxy c) => { return c.CarID == GameSession.Users.LocalUser.CarID; });

            if (playerCar != null && !string.IsNullOrEmpty(playerCar.EngineAudioName))
            {
                return playerCar.EngineAudioName;
            }
		}


        return c_defaultEngineName;
    }

	#endregion
}
