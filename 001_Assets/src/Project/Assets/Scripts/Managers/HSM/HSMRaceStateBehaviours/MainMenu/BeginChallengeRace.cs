using UnityEngine;

using Master.Operations;

/// <summary>
/// Must be put into the scene to run!
/// </summary>
public class BeginChallengeRace : HSMStateBehaviour 
{
    private void StateEnter()
    {
        // Runs the logic only when the scene has one, but always exits.
        GhostRaceLogic logic = FindObjectOfType(typeof(GhostRaceLogic)) as GhostRaceLogic;

        if(logic != null)
        {
            logic.Run();
        }

        base.StateRequestExit(0);
    }
}
