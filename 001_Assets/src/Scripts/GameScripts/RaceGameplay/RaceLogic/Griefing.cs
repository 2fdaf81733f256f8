using UnityEngine;
using System.Collections.Generic;
using MF1ServerOperations;
using MF1ServerOperations.Shared.Race;

/// <summary>
/// Classifies each racer's track progress every frame as Backwards, Stopped, Slow or Forward. Once
/// a state has lasted past its threshold, it sets GoingWrongWay or GoingTooSlowly along with
/// DisableCollision. Only a Forward run longer than 0.5s clears the flags again.
/// </summary>
public class Griefing : RaceLogic {
    private const float c_notMovingSpeed = 4.47f;       // Anything below this is counted as not moving (10 mph).
    private const float c_timeToRegisterNotMoving = 0.2f;   // How long we need to be in a not moving state to be considered griefing.
    private const float c_movingTooSlowlySpeed = 26.8f;     // Anything below this is counted as moving too slowly (60 mph).
    private const float c_timeToRegisterTooSlowly = 3;  // How long we need to be in a too slow state to be considered griefing.
    private const float c_timeToRegisterMovingForwards = 0.5f;  // Time we need to be moving forward for to go out of griefing.
    private const float c_timeToRegisterMovingBackwards = 0.5f; // Time we need to be moving backwards to consider griefing.
    private const float c_maxDeltaTimeForProgressionCheck = 0.1f;   // We don't want to consider moving forwards when the game freezes for a while 
                                                                    // i.e. deltaTime was huge. So clamp it at this.

    public override int UpdatePriority { get { return 0; } }

    private enum ProgressState
    {
        None,
        Backwards,
        Stopped,
        Slow,
        Forward
    }

    private class RacerProgressData {
        public ClientRacer Racer { get; set; }
        public ProgressState State { get; set; }
        public float ProgressTimer { get; set; }
        public float LastNormalisedPosition { get; set; }
    }

    /// <summary>
    /// One entry per racer, built once in Initialise. This class has no RaceReset, so the list is
    /// never cleared here.
    /// </summary>
    private List<RacerProgressData> m_racerProgressData = new List<RacerProgressData>();

    public override void Initialise(ClientRaceDataProvider dataProvider) {
        // Build the racer progression data for all the racers in the game.
        for (int i = 0; i < dataProvider.ClientRacers.Count; ++i) {
            m_racerProgressData.Add(new RacerProgressData() {
                Racer = dataProvider.ClientRacers[i],
                State = ProgressState.None,
                ProgressTimer = 0,
                LastNormalisedPosition = 0
            });
        }
    }

    public override void Update(ClientRaceDataProvider dataProvider) {
        if (dataProvider.RaceState == Master.Operations.ERaceStates.Racing) {
            for (int i = 0; i < m_racerProgressData.Count; ++i) {
                RacerProgressData progressData = m_racerProgressData[i];
                ClientRacer racer = progressData.Racer;

                // This is the change since last time, if it's positive, the person's moving forwards (or wrapped around).
                float change = racer.NormalisedTrackPosition - progressData.LastNormalisedPosition;
                // Stored before the clamp below, so the next frame always measures from this
                // frame's raw position.
                progressData.LastNormalisedPosition = racer.NormalisedTrackPosition;
                // Converts the normalised delta into metres so it can be compared with the m/s
                // thresholds.
                change *= dataProvider.TrackCornerData.TrackLength;
                float deltaTime = Time.deltaTime;

                // We want to clamp out calculation of progress at 0.1s.
                if (deltaTime > c_maxDeltaTimeForProgressionCheck) {
                    // Both sides are scaled by the same factor, so the average speed is unchanged.
                    // Example: deltaTime 0.4 gives change / 4 and deltaTime 0.1. Only the timers
                    // are held to at most 0.1s of growth per frame.
                    change /= deltaTime / c_maxDeltaTimeForProgressionCheck;
                    deltaTime = c_maxDeltaTimeForProgressionCheck;
                }

                float averageMetresPerSecond = change / deltaTime;
                // Forward is the fallback. The bands are half-open: below -4.47 is Backwards,
                // [-4.47, 4.47) is Stopped, [4.47, 26.8) is Slow, and 26.8 or more is Forward.
                ProgressState currentProgressState = ProgressState.Forward;

                if (averageMetresPerSecond < -c_notMovingSpeed) {
                    currentProgressState = ProgressState.Backwards;
                }
                else if (averageMetresPerSecond < c_notMovingSpeed) {
                    currentProgressState = ProgressState.Stopped;
                }
                else if (averageMetresPerSecond < c_movingTooSlowlySpeed) {
                    currentProgressState = ProgressState.Slow;
                }
                
                // Accumulate the timer for this frame (same state) or reset it (if it's different).
                if (progressData.State == currentProgressState) {
                    progressData.ProgressTimer += deltaTime;
                }
                else {
                    progressData.State = currentProgressState;
                    // The timer restarts at this frame's deltaTime rather than 0, so the first
                    // frame in a new state counts toward its threshold.
                    progressData.ProgressTimer = deltaTime;
                }

                // Flags are re-set every frame while a state persists. A later change to Stopped
                // or Slow does not clear them; only the Forward branch below clears all three.
                if (progressData.State == ProgressState.Backwards && progressData.ProgressTimer > c_timeToRegisterMovingBackwards) {
                    // We've been griefing for a while, go off grid.
                    racer.SetCarStateFlag(MicroF1.GameData.CarStateFlags.GoingWrongWay, true);
                    racer.SetCarStateFlag(MicroF1.GameData.CarStateFlags.GoingTooSlowly, false);   // We've got two possible states so remove this one.
                    racer.SetCarStateFlag(MicroF1.GameData.CarStateFlags.DisableCollision, true);
                }
                if (progressData.State == ProgressState.Stopped) {
                    // If they haven't got a lap time yet, they're at the start -- so allow them longer.
                    if (progressData.ProgressTimer > c_timeToRegisterNotMoving + (racer.LastLapTime == 0 ? c_timeToRegisterMovingForwards : 0)) {
                        // We've been griefing for a while, go off grid.
                        racer.SetCarStateFlag(MicroF1.GameData.CarStateFlags.GoingWrongWay, false); // We've got two possible states so remove this one.
                        racer.SetCarStateFlag(MicroF1.GameData.CarStateFlags.GoingTooSlowly, true);
                        racer.SetCarStateFlag(MicroF1.GameData.CarStateFlags.DisableCollision, true);
                    }
                }
                if (progressData.State == ProgressState.Slow && progressData.ProgressTimer > c_timeToRegisterTooSlowly) {
                    // We've been griefing for a while, go off grid.
                    racer.SetCarStateFlag(MicroF1.GameData.CarStateFlags.GoingWrongWay, false); // We've got two possible states so remove this one.
                    racer.SetCarStateFlag(MicroF1.GameData.CarStateFlags.GoingTooSlowly, true);
                    racer.SetCarStateFlag(MicroF1.GameData.CarStateFlags.DisableCollision, true);
                }

                if (progressData.State == ProgressState.Forward && progressData.ProgressTimer > c_timeToRegisterMovingForwards) {
                    // Fine, they've gone off grid for griefing and started moving again, remove the state.
                    racer.SetCarStateFlag(MicroF1.GameData.CarStateFlags.GoingWrongWay, false);
                    racer.SetCarStateFlag(MicroF1.GameData.CarStateFlags.GoingTooSlowly, false);
                    racer.SetCarStateFlag(MicroF1.GameData.CarStateFlags.DisableCollision, false);
                }
            }
        }
    }
}
