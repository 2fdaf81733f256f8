/*
 * Polls each frame until the ghost race reports ReadyToStart. It then snaps the high-res frontend
 * car onto the race car's position and rotation, switches off that car camera's controller and
 * exits through exit 0. In a ghost run-off the target is the ghost's car instead of the local
 * user's car.
 */
using UnityEngine;

public class MoveFrontendCarToRaceCar : HSMStateBehaviour
{
    private GhostRaceLogic m_raceLogic;

    public MoveFrontendCarToRaceCar()
    {
    }

    private void StateEnter()
    {
        // Looked up once on entry and used by every update, so the race logic must already exist
        // in the scene.
        m_raceLogic = FindObjectOfType(typeof(GhostRaceLogic)) as GhostRaceLogic;
    }

    private void StateUpdate()
    {
        if (m_raceLogic.DataProvider.RaceState == Master.Operations.ERaceStates.ReadyToStart)
        {
            HighResCarIndex index = FindObjectOfType(typeof(HighResCarIndex)) as HighResCarIndex;
            Transform indexTransform = index.transform;
            Transform carTransform = GameSession.Users.LocalUser.CarPointer.transform;
            
            if (ChallengeContext.CurrentChallenge.StartType == Challenge.StartTypeDefinition.GhostRunoff)
            {
                // GhostMap turns the challenge's ghost index into a session user index.
                int ghostUserIndex = ChallengeContext.CurrentChallengeInstance.GhostMap[ChallengeContext.CurrentChallenge.GhostIndex];
                carTransform = GameSession.Users.GetUser(ghostUserIndex).CarPointer.transform;
            }

            indexTransform.rotation = carTransform.rotation;
            indexTransform.position = carTransform.position;
            index.CarCamera.GetComponent<CameraController>().enabled = false;

            StateRequestExit(0);
        }
    }
}
