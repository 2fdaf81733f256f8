/*
 * Counts laps and lap times for every racer from its normalised track position, which runs from 0
 * to 1 around the circuit. The track is cut into 100 gates that must be entered in order, and a
 * finish-line crossing only counts once enough gates were passed that lap. Initialise and
 * RaceReset rebuild the per-racer records. RaceStart stamps start times, and Update, while racing,
 * advances gates, tests line crossings and interpolates the tick of each crossing. Per-racer state
 * is stored on ClientRacer, and RacerLapData only forwards to it.
 */
using System.Collections.Generic;
using UnityEngine;
using MF1ServerOperations.Shared.Race;

public class LapTiming : RaceLogic
{
    public override int UpdatePriority { get { return 1; } }
    private const int GATES_PER_TRACK = 100;
    private const float GATE_SIZE = 0.01f;          // Just 1/100th of a track length.
    private const int GATES_REQUIRED_FOR_LAP_COMPLETE = 98;   // Rather than passing through all 100, a 98 gate cut will be allowed.
    private const byte LAPS_COMPLETED_KEY = 5;

    public float StartLine {
        get { return m_startLine; }
        // Wraps the value into 0..1, so 1.25 gives 0.25 and -0.25 gives 1 + (-0.25) = 0.75. The
        // gate requirement is only recalculated in Initialise, so a moved line affects it from the
        // next Initialise or RaceReset.
        set { m_startLine = value < 0 ? 1.0f + (value % 1) : value % 1; }
    }
    private float m_startLine = 0f;

    public float FinishLine {
        get { return m_finishLine; }
        set { m_finishLine = value < 0 ? 1.0f + (value % 1) : value % 1; }
    }
    private float m_finishLine = 0f;
    private int m_gatesRequired;

    private class RacerLapData
    {
        public ClientRacer Racer { get; set; }

        public float LapProgress
        {
            get { return Racer.LapProgress; }
            set { Racer.LapProgress = value; }
        } // LapProgress
        public int StartLapTime
        {
            get { return Racer.StartLapTime; }
            set { Racer.StartLapTime = value; }
        } // StartLapTime
        public float PreviousNormalizedPosition
        {
            get { return Racer.PreviousNormalizedPosition; }
            set { Racer.PreviousNormalizedPosition = value; }
        } // PreviousNormalizedPosition
        public int OldGate
        {
            get { return Racer.OldGate; }
            set { Racer.OldGate = value; }
        } // OldGate
        public int CurrentGate
        {
            get { return Racer.CurrentGate; }
            set { Racer.CurrentGate = value; }
        } // CurrentGate
        public int NextGate
        {
            get { return Racer.NextGate; }
            set { Racer.NextGate = value; }
        } // NextGate
        public int GatesThisLap
        {
            get { return Racer.GatesThisLap; }
            set { Racer.GatesThisLap = value; }
        }
        public int LastGatingUpdateTicks
        {
            get { return Racer.LastGatingUpdateTicks; }
            set { Racer.LastGatingUpdateTicks = value; }
        }
    }

    private List<RacerLapData> m_racerLapData = new List<RacerLapData>();

    private Dictionary<int, TextMesh> m_debugGhost3DTexts = new Dictionary<int, TextMesh>();
    public GameObject DebugGhost3DTextPrefab { get; set; }     // This is the debug text object to be attached to the top of every racer.

    /// <summary>
    /// Distance past the line in use, wrapped to 0..1: the start line on lap 0 and the finish line
    /// after that. With the finish at 0.9, position 0.3 gives (0.3 + 0.1) % 1 = 0.4 and position
    /// 0.95 gives 0.05.
    /// </summary>
    private float CalculateLapProgress(RacerLapData ld)
    {
        return (ld.Racer.NormalisedTrackPosition + (1 - ((ld.Racer.CurrentLap == 0) ? m_startLine : m_finishLine))) % 1;
    }

    public override void Initialise(ClientRaceDataProvider dataProvider)
    {
        if (SetupDemoChallenge.EditorMode) {
            foreach (var v in m_debugGhost3DTexts) {
                GameObject.Destroy(v.Value.transform.parent.gameObject);
            }
            m_debugGhost3DTexts.Clear();
        }
        for (int i = 0; i < dataProvider.ClientRacers.Count; ++i) {
            RacerLapData ld = new RacerLapData() { Racer = dataProvider.ClientRacers[i] };
            // OnLapOne racers begin on lap 1 and are credited with the gates below their current
            // one. Other racers must cross the start line first.
            ld.Racer.CurrentLap = ld.Racer.OnLapOne ? (short)1 : (short)0;
            ld.Racer.CurrentLapTime = 0;
            ld.Racer.FastestLap = 0;
            ld.Racer.UserProperties[LAPS_COMPLETED_KEY] = 0;
            ld.Racer.HavePropertiesUpdated = true;
            ld.LapProgress = CalculateLapProgress(ld);
            ld.PreviousNormalizedPosition = ld.Racer.NormalisedTrackPosition;
            // The gate is the floor of position / 0.01, so 0.372 is gate 37 and gate 38 is
            // expected next.
            ld.CurrentGate = (int)(ld.Racer.NormalisedTrackPosition / GATE_SIZE);
            ld.NextGate = (ld.CurrentGate + 1) % GATES_PER_TRACK;
            ld.GatesThisLap = ld.Racer.CurrentLap > 0 ? ld.CurrentGate : 0;
            m_racerLapData.Add(ld);

            if (SetupDemoChallenge.EditorMode) {
                GameObject debugInfoObject = Object.Instantiate(DebugGhost3DTextPrefab) as GameObject;
                CarModel[] carModels = ld.Racer.User.CarPointer.GetComponentsInChildren<CarModel>(true);
                if (carModels != null && carModels.Length > 0) {
                    debugInfoObject.transform.parent = carModels[0].transform;
                }
                debugInfoObject.transform.localPosition = Vector3.zero;
                TextMesh[] textMeshes = debugInfoObject.GetComponentsInChildren<TextMesh>(true);
                if (textMeshes != null && textMeshes.Length > 0) {
                    m_debugGhost3DTexts[ld.Racer.User.ActorNumber] = textMeshes[0];
                }
            }
        }

        // Share of the track from start to finish. Both lines at 0 give 1 - (0 + 1) % 1 = 1 and so
        // 98 gates. Start 0.1 and finish 0.9 give 1 - 0.2 = 0.8, and floor(78.4) = 78 gates.
        float lapLength = 1 - (m_startLine + (1 - m_finishLine)) % 1;
        m_gatesRequired = Mathf.FloorToInt(GATES_REQUIRED_FOR_LAP_COMPLETE * lapLength);
    }

    public override void RaceReset(ClientRaceDataProvider dataProvider)
    {
        m_racerLapData.Clear();
        Initialise(dataProvider);
    }

    public override void RaceStart(ClientRaceDataProvider dataProvider)
    {
        for (int i = 0; i < m_racerLapData.Count; ++i) {
            RacerLapData ld = m_racerLapData[i];
            ld.StartLapTime = dataProvider.Timestamp;
            ld.LastGatingUpdateTicks = 0;
            ld.LapProgress = CalculateLapProgress(ld);
            ld.Racer.RaceStartTime = dataProvider.Timestamp;
        }
    }

    public override void Update(ClientRaceDataProvider dataProvider)
    {
        if (dataProvider.RaceState == Master.Operations.ERaceStates.Racing) {
            for (int i = 0; i < m_racerLapData.Count; i++) {
                RacerLapData ld = m_racerLapData[i];
                ClientRacer racer = ld.Racer;

                // With RecordTime off, the lap clock stays at 0 and its start keeps moving with
                // the timestamp, so timing begins on the frame RecordTime turns on.
                if (racer.RecordTime) {
                    racer.CurrentLapTime = dataProvider.Timestamp - ld.StartLapTime;
                } else {
                    racer.CurrentLapTime = 0;
                    ld.StartLapTime = dataProvider.Timestamp;
                }

                // Detect gates.
                ld.OldGate = ld.CurrentGate;
                ld.CurrentGate = (int)(racer.NormalisedTrackPosition / GATE_SIZE);
                // Only the exact expected gate counts. If one frame jumps from gate 10 to gate 12,
                // gate 11 is never matched, and no further gates count until the racer reaches
                // gate 11 again.
                if (ld.CurrentGate == ld.NextGate) {
                    ld.GatesThisLap++;
                    ld.NextGate = (ld.CurrentGate + 1) % GATES_PER_TRACK;
                }

                bool crossedStart = HasCrossedLine(m_startLine, racer.NormalisedTrackPosition, ld.PreviousNormalizedPosition);
                bool crossedFinish = HasCrossedLine(m_finishLine, racer.NormalisedTrackPosition, ld.PreviousNormalizedPosition);

                // Finish is tested before start. When both lines coincide, a lap-0 racer crossing
                // them is skipped here because it is still on lap 0, and is then moved to lap 1
                // below.
                if (crossedFinish)
                {
                    // Ghosts skip the gate requirement. A lap is only credited from lap 1 through
                    // the last lap, and none is credited while LapCount is null.
                    if (ld.Racer.IsGhost || ld.GatesThisLap >= m_gatesRequired) {
                        if (racer.CurrentLap > 0)
                        {
                            if (GameSession.RaceState.LapCount != null && racer.CurrentLap <= GameSession.RaceState.LapCount)
                            {
                                // The lap ends at the interpolated crossing tick rather than at
                                // this frame's timestamp. The next lap starts at that same tick,
                                // so no time falls between laps.
                                int progressStartTime = CalculateLineCrossTicks(ld.PreviousNormalizedPosition, racer.NormalisedTrackPosition, m_finishLine, ld.LastGatingUpdateTicks, dataProvider.Timestamp);
                                int lapTime = progressStartTime - ld.StartLapTime;

                                // A FastestLap of 0 means no lap has been recorded yet.
                                if (lapTime < racer.FastestLap || racer.FastestLap == 0)
                                {
                                    racer.FastestLap = lapTime;
                                }

                                racer.LapTimes[racer.CurrentLap - 1] = lapTime;
                                racer.LastLapTime = lapTime;
                                // After the final lap, CurrentLap becomes LapCount + 1, which
                                // PositionSorter treats as finished.
                                racer.CurrentLap++;
                                ld.GatesThisLap = 0;
                                racer.CurrentLapTime = 0;
                                ld.StartLapTime = progressStartTime;
                                racer.UserProperties[LAPS_COMPLETED_KEY] = racer.CurrentLap - 1;
                                racer.HavePropertiesUpdated = true;
                                racer.LastLapFinishTime = progressStartTime;
                            }
                        }
                    }
                }

                // The start line only matters on lap 0. Crossing it starts lap 1, with the clock
                // set to the interpolated crossing tick.
                if (crossedStart && racer.CurrentLap == 0)
                {
                    racer.CurrentLap++;
                    ld.GatesThisLap = 0;
                    racer.CurrentLapTime = 0;
                    ld.StartLapTime = CalculateLineCrossTicks(ld.PreviousNormalizedPosition, racer.NormalisedTrackPosition, m_startLine, ld.LastGatingUpdateTicks, dataProvider.Timestamp);
                }

                // These values become t1 and p1 for the next frame's crossing interpolation.
                // Progress is recomputed after any lap change so that it measures from the line
                // now in use.
                ld.LastGatingUpdateTicks = dataProvider.Timestamp;
                ld.LapProgress = CalculateLapProgress(ld);
                ld.PreviousNormalizedPosition = racer.NormalisedTrackPosition;

                if (SetupDemoChallenge.EditorMode) {
                    TextMesh textMesh = null;
                    if (m_debugGhost3DTexts.TryGetValue(ld.Racer.User.ActorNumber, out textMesh)) {
                        textMesh.text = "Lap: " + racer.CurrentLap + " Pos: " + racer.RacePosition + " LP: " + (racer.CurrentLap + racer.LapProgress).ToString("0.0000") +
                        " G: " + ld.GatesThisLap + "/" + m_gatesRequired + " " + ld.CurrentGate + " -> " + ld.NextGate;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the window ends, each wrapped into 0..1. Position 0 with length 0.25 gives front
    /// 0.125 and back 1 - 0.125 = 0.875. Front below back marks a window that spans the 0/1 seam.
    /// </summary>
    private void GetNormalisedBoundries(float normalisedPos, float length, out float front, out float back)
    {
        if (normalisedPos < 0)
        {
            normalisedPos = 1 + (normalisedPos % 1);
        }
        else if (normalisedPos > 1)
        {
            normalisedPos = normalisedPos % 1;
        }

        front = normalisedPos + (length * 0.5f);

        if (front > 1)
        {
            front = front % 1;
        }
        back = normalisedPos - (length * 0.5f);
        if (back < 0)
        {
            back = 1 + (back % 1);
        }
    }

    private bool IsWithinNormalisedBoundry(float normalisedPos, float front, float back)
    {
        if (front < back)
        {
            if (normalisedPos <= front && normalisedPos >= 0)
            {
                normalisedPos++;
            }
            front++;
        }
        return normalisedPos <= front && normalisedPos >= back;
    }

    /// <summary>
    /// True only for a forward move over the line inside a 0.25 window: the last position must lie
    /// in the 0.125 before the line, and the latest at the line or up to 0.125 after it.
    /// </summary>
    private bool HasCrossedLine(float linePos, float latestPos, float lastPos)
    {
        // A quarter of the track length, centred on the line.
        const float Sensitivity = 0.25f;
        float front, back;
        GetNormalisedBoundries(linePos, Sensitivity, out front, out back);

        if (front < back)
        {
            if (linePos <= front && linePos >= 0)
            {
                linePos++;
            }
            if (latestPos <= front && latestPos >= 0)
            {
                latestPos++;
            }
            if (lastPos <= front && lastPos >= 0)
            {
                lastPos++;
            }
            front++;
        }

        return latestPos <= front && latestPos >= linePos && lastPos >= back && lastPos < linePos;
    }

    // p1 is from the last update, p2 is from this update, line is the track position we want 
    //   to pass through, t1 is the ticks at p1, t2 is the ticks at p2.
    public static int CalculateLineCrossTicks(float p1, float p2, float line, int t1, int t2)
    {
        int tickDiff = t2 - t1;
        double dP1 = p1;
        double dP2 = p2;

        // We're detecting here when the car wrapped the circuit (i.e. gone from 0.99 to 0.01). So we increment the
        // latest position by 1, which makes the comparisons positive.
        if (dP2 < dP1)
        {
            // Any drop in position is read as a wrap, so a small backward move counts as nearly a
            // whole lap forward.
            dP2++;
        }

        // If we detect the same value times twice it's ineffectual (and possibly a divide by 0), so we just return
        // the earliest tick time (which is essentially current time).
        if (System.Math.Abs(dP1 - dP2) <= double.Epsilon)
        {
            return t1;
        }

        // The difference in positions across the two updates.
        double posDiff = dP2 - dP1;

        // The positional change per tick.
        double unitsPerTick = posDiff / tickDiff;

        // We may have wrapped around the circuit, so for comparison's sake, assume it's positive.
        double line2P1 = line < dP1 ? 1 + line - dP1 : line - dP1;

        // The ticks elapsed between P1 and LINE, we can now add this onto the ticks at P1 and we should arrive at the tick time
        // that coincides with the car passing through LINE.
        double TicksElapsedP1ToLine = line2P1 / unitsPerTick;
        // Non-finite results fall back to t1.
        if (System.Double.IsNaN(TicksElapsedP1ToLine) || System.Double.IsInfinity(TicksElapsedP1ToLine))
        {
            return t1;	// We don't know.
        }
        return (int)t1 + (int)TicksElapsedP1ToLine;
    }
}
