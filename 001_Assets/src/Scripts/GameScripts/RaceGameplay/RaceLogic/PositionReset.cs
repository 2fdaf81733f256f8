/*
 * Handles reset requests that racers raise through a user property during the race. A request
 * moves the racer back along the track and hides it, disables its control and collision, and
 * starts that racer's own ResetHandler. As the handler reports new states, Update gives those
 * abilities back in steps. Each racer's handler is created in Initialise and kept in a dictionary
 * keyed by the racer.
 */
using UnityEngine;
using System.Collections.Generic;
using MF1ServerOperations.Shared.Race;

public class PositionReset : RaceLogic {
    public override int UpdatePriority { get { return 1; } }

    private const float MANUAL_RESET_PENALTY = 0.005f;
    private const byte RESET_KEY = 46;

    private Dictionary<ClientRacer, ResetHandler> m_resetHandlers = new Dictionary<ClientRacer, ResetHandler>();

    public override void Initialise(ClientRaceDataProvider dataProvider) {
        for (int i = 0; i < dataProvider.ClientRacers.Count; ++i) {
            m_resetHandlers[dataProvider.ClientRacers[i]] = new ResetHandler();
        }
    }

    public override void Update(ClientRaceDataProvider dataProvider) {
        if(dataProvider.RaceState == Master.Operations.ERaceStates.Racing) {
            foreach(var resetHandler in m_resetHandlers) {
                ClientRacer racer = resetHandler.Key;

                // Check to see whether a reset is requested.
                if (racer.UserProperties.ContainsKey (RESET_KEY) && 
                    (bool)racer.UserProperties[RESET_KEY]) {
                    // Need to do initial reset set up first.
                    Reset (racer);
                    // A request is a true value under key 46. Removing the key makes each request
                    // fire once, while a false value is left in place.
                    racer.UserProperties.Remove (RESET_KEY);
                    m_resetHandlers[racer].StartReset ();
                }
                
                // The flags set in Reset are released as the handler reports each new state:
                // visibility on Wait, control on Rejoin, and collision with BeingReset on None.
                if (resetHandler.Value.Update () == ResetHandler.UpdateResult.StateChanged) {
                    switch (resetHandler.Value.CurrentState) {
                    case ResetHandler.ResetState.Wait:
                        racer.SetCarStateFlag (MicroF1.GameData.CarStateFlags.DisableVisibility, false);
                        break;
                    case ResetHandler.ResetState.Rejoin:
                        racer.SetCarStateFlag (MicroF1.GameData.CarStateFlags.DisableControl, false);
                        racer.IsServerForce = false;
                        break;
                    case ResetHandler.ResetState.None:
                        racer.SetCarStateFlag (MicroF1.GameData.CarStateFlags.DisableCollision | MicroF1.GameData.CarStateFlags.BeingReset, false);
                        break;
                    }
                }
            }   
        }
    }

    private void Reset(ClientRacer racer) {
        // Move the racer back along the track by the reset penalty.
        float newTrackPosition = racer.NormalisedTrackPosition - MANUAL_RESET_PENALTY;

        racer.SetCarStateFlag(MicroF1.GameData.CarStateFlags.DisableControl | 
                              MicroF1.GameData.CarStateFlags.DisableCollision | 
                              MicroF1.GameData.CarStateFlags.DisableVisibility | 
                              MicroF1.GameData.CarStateFlags.BeingReset, true);
        racer.SetCarStateFlag(MicroF1.GameData.CarStateFlags.GoingWrongWay | 
                              MicroF1.GameData.CarStateFlags.GoingTooSlowly, false);

        // Wraps across the start. Position 0.002 minus 0.005 gives -0.003, which % 1 keeps at
        // -0.003, and it then becomes 0.997.
        newTrackPosition %= 1;
        if (newTrackPosition < 0) {
            newTrackPosition = 1 + newTrackPosition;
        }

        racer.NormalisedTrackPosition = newTrackPosition;
        racer.IsServerForce = true; // Gets around odd corruption.
    }
}
