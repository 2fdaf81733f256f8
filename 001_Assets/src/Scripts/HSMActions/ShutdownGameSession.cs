/*
 * Tears down the local race by destroying the server logic's object if one exists and destroying
 * and clearing every user's car. It then ends the session and leaves by exit 0.
 */
using UnityEngine;

public class ShutdownGameSession : HSMStateBehaviour
{
    private void StateEnter()
    {
        GhostRaceLogic server = GameObject.FindObjectOfType(typeof(GhostRaceLogic)) as GhostRaceLogic;
        if (server != null)
            GameObject.Destroy(server.gameObject);

        for (int i = 0; i < GameSession.Users.Count; i++)
        {
            GameObject.Destroy(GameSession.Users[i].CarPointer);
            GameSession.Users[i].CarPointer = null;
        }

        GameSession.EndSession();

        StateRequestExit(0);
    }
}
