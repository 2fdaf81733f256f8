/*
 * Readies the loaded track for racing. It passes the track's corner markup to the server logic and
 * clears every user's car. Through the track's car spawner, it then spawns a car for each local
 * user and wires that car to the user's network state. Finally it tells the network handler the
 * game has loaded, marks local users as loaded and leaves by exit 0.
 */
using UnityEngine;
using MicroF1.GameData;
using Master.Operations;

public class SetupRace : HSMStateBehaviour
{
    [SerializeField]
    GameObject m_ghostModelCarPrefab = null;
    [SerializeField]
    GhostPlaybackContext m_ghostCarPrefab = null;
        
    private void StateEnter()
    {
        SetupCornerMarkup();

        // Car spawning is skipped when the track root has no CarSpawner, but local users are still
        // marked as loaded below.
        GameObject trackRootObj = GameObject.Find("TrackRoot");
        CarSpawner trackCarSpawner = trackRootObj.GetComponentInChildren<CarSpawner>();
        if (trackCarSpawner != null)
        {            
			// Clear out player cars before player car setup
			for (int i = 0; i < GameSession.Users.Count; i++)
				GameSession.Users[i].CarPointer = null;

	        foreach (var user in GameSession.Users.GetLocalUsers())
	        {
	            // Every CarPointer was just cleared, so each local user gets a car here.
	            if (user.CarPointer == null)
		            RaceGameSetup(trackCarSpawner, null, user);
	        }
        }

        if (GameSession.IsValid)
            GameSession.NetworkHandler.GameLoaded();
        foreach (var user in GameSession.Users.GetLocalUsers())
        {
            user.State = EUserState.Loaded;
        }

        StateRequestExit(0);
    }
    
    void RaceGameSetup(CarSpawner spawner, LicensedTeam team, UserState user)
    {
        // The very-low-res car is used when the performance settings enable low-res cars;
        // otherwise the low-res car is used.
        PrefabResource playerCarPrefab = ScaledPerformanceManager.CurrentSettings.EnableLowResCars ? ChallengeContext.CurrentChallenge.PlayerTeam.VeryLowResCar : ChallengeContext.CurrentChallenge.PlayerTeam.LowResCar;
        GameObject playerCar = spawner.SpawnCar(playerCarPrefab.Instantiate(), ChallengeContext.CurrentChallenge.CarBehaviour.GetComponent<PlayerCarSetup>(),
                                                ChallengeContext.CurrentChallenge.CarHandling, ChallengeContext.CurrentChallenge.DriverID);
        // RequireReceiver makes Unity log an error if no component on the car handles
        // AttachMagicArrow.
        playerCar.SendMessage("AttachMagicArrow", SendMessageOptions.RequireReceiver);

        UnityHierarchyTraversal.DepthFirstAllEntities(playerCar.transform, (t) =>
        {
            t.tag = "PlayerCar"; // Nasty reuse of the "PlayerCars" tag?!
        });

        user.CarPointer = playerCar;
        HookUpNetworkCar(user, playerCar);

        DebugUtils.LogDebug("CarPointer " + (playerCar == null ? "NULL" : "NOT-NULL") + " set [RaceGameSetup] for the ActorNumber " + user.ActorNumber + "(IsAIClient=" + user.IsAIClient + ")");

        // The race position is one more than the grid start position, so grid start 0 gives
        // position 1.
        user.Position = user.GridStartPosition + 1; // Set the initial position; side note, this is lousy!
    }
    
    void HookUpNetworkCar(UserState user, GameObject playerCar)
    {
        // Hook up this local player car to the network:
        NetworkedCar netCar = playerCar.GetComponent<NetworkedCar>();

        // A car without a NetworkedCar component is left unwired.
        if (netCar != null)
        {
            netCar.UpdateQueue = user.CarStateUpdateQueue;
            netCar.OutgoingState = user.OutgoingCarState;
            netCar.IsLocal = user.IsLocalUser;
            netCar.ActorNumber = user.ActorNumber;
            netCar.SetCarState(user);
            netCar.IsGhost = user.IsGhost;
        }

    }

    static void SetupCornerMarkup()
    {
        // Looks up the scene's server logic and corner markup serializer, then stores the markup
        // on the server's data provider and initialises it.
        GhostRaceLogic server = (GhostRaceLogic)GameObject.FindObjectOfType(typeof(GhostRaceLogic));
        TrackCornerMarkupSerializer cornerMarkup = (TrackCornerMarkupSerializer)GameObject.FindObjectOfType(typeof(TrackCornerMarkupSerializer));

        server.DataProvider.TrackCornerData = cornerMarkup.GetCornerMarkup();
        server.DataProvider.TrackCornerData.Initialise();
    }
}
