/*
 * Detects corner cutting by a racer each frame and turns it into car state flags: a reset for the
 * worst case, a timed surface penalty, or a warning. Initialise builds the per-zone lap records
 * and per-circle warning counters from the track markup, and it must run before Update. Each
 * Update clears the warning flag and scans the circle zones that contain the racer's track
 * progress. It keeps only the most severe result and records it, subject to per-lap limits. It
 * then sets flags, expires any surface penalty whose time has passed and clears the per-frame
 * infringement.
 */
using System;
using System.Collections.Generic;
using MicroF1.GameData;
using Shared;
using Shared.Race;
using Vector2 = MicroF1.Shared.Utilities.Vector2;

#pragma warning disable 612

public class CornerCuttingData
{
    /// <summary>
    /// Per-circle warning record: the lap a warning was last given and how many warnings have been
    /// given so far.
    /// </summary>
    public class LapTriggeredAndNumTriggers
    {
        /// <summary>
        /// Starts at -1 so that any lap from 0 upwards counts as later than the last warning.
        /// </summary>
        public int LapTriggered = -1;
        public int NumTriggers;
    }

    /// <summary>
    /// Zone index to the last lap an infringement was recorded on; holds only zones that are not
    /// AlwaysTrigger, starting at -1.
    /// </summary>
    private readonly Dictionary<int, int> m_zoneToLapTriggeredMap = new Dictionary<int, int>();
    /// <summary>
    /// Holds only circles that allow warnings before a penalty, and none in time trial, so those
    /// circles penalise at once.
    /// </summary>
    private readonly Dictionary<TrackCornerCircle, LapTriggeredAndNumTriggers> m_circleToNumTriggers = new Dictionary<TrackCornerCircle, LapTriggeredAndNumTriggers>();
    public ClientRacer Racer { get; set; }

    private CornerCuttingState m_lastInfringement { get; set; }
    private float m_reset { get; set; }
    /// <summary>
    /// Time at which the running surface penalty ends; null when none is running.
    /// </summary>
    private int? m_surfacePenaltyFinishTime { get; set; }

    public void Initialise(TrackCornerMarkup markup, bool inTimeTrial)
    {
        if (markup == null)
        {
            return;
        }

        //track the lap each zone last triggered on, for the zones that aren't set to always trigger
        foreach (TrackZone cz in markup.CircleZones)
        {
            if (!cz.AlwaysTrigger)
            {
                m_zoneToLapTriggeredMap[cz.Index] = -1;
            }
        }

        foreach (TrackCornerCircle circle in markup.Circles)
        {
            //setup a record for the circles that have warnings set for this track
            if (!inTimeTrial && circle.NumWarningsBeforePenalty > 0)
            {
                m_circleToNumTriggers[circle] = new LapTriggeredAndNumTriggers();
            }
        }

        // A null markup returns before this, leaving the infringement state at its defaults.
        ResetInfringment();
    }

    public void Update(TrackCornerMarkup trackCornerMarkup, int timeStamp)
    {
        if (trackCornerMarkup == null)
        {
            return;
        }

        // The warning flag lasts one frame; CheckCornerCutting sets it again only if a warning was
        // given this frame.
        Racer.SetCarStateFlag(CarStateFlags.WarningForCornerCutting, false);

        CornerCuttingMetaData metaData;
        // Warnings are never returned here; HandleCornerCuttingWarnings writes them straight into
        // m_lastInfringement.
        var ccs = EvaluateCornerCutting(trackCornerMarkup, out metaData);
        if (ccs != CornerCuttingState.None)
        {
            SetLastCornerCuttingInfringement(ccs, metaData, timeStamp);
        }

        CheckCornerCutting();
        UpdateSurfacePenalty(timeStamp);
        ResetInfringment();
    }

    private CornerCuttingState EvaluateCornerCutting(TrackCornerMarkup trackCornerMarkup, out CornerCuttingMetaData cornerCuttingMeta)
    {
        var ccs = CornerCuttingState.None;
        cornerCuttingMeta = new CornerCuttingMetaData();
        foreach (TrackZone sz in trackCornerMarkup.CircleZones)
        {
            float normalisedProgress = Racer.NormalisedTrackPosition;
            // Skips progress that lies after End and before Start, which can only happen when
            // Start is greater than End.
            if (sz.Start > normalisedProgress && sz.End < normalisedProgress) continue;

            if (sz.ProgressInZone(normalisedProgress))
            {
                List<TrackCornerCircle> circles = trackCornerMarkup.CircleLookup[sz.Index];
                var pos = new Vector2(Racer.PosX, Racer.PosZ);
                foreach (TrackCornerCircle cc in circles)
                {
                    // Because of the short-circuit, warnings are counted only while the car is
                    // inside the circle; metadata ends up holding the values of the last circle
                    // that matched.
                    if (cc.PositionInCircle(pos) && HandleCornerCuttingWarnings(cc, sz))
                    {
                        switch (cc.Type)
                        {
                            case TrackCornerCircle.CircleType.Level1:
                                cornerCuttingMeta.ResetPoint = sz.Start;
                                ccs |= CornerCuttingState.CuttingWarp;
                                break;
                            case TrackCornerCircle.CircleType.Level2:
                                // No penalty for this level
                                break;
                            case TrackCornerCircle.CircleType.Level3:
                                cornerCuttingMeta.SurfacePenaltyLength = cc.SurfacePenalty.SurfacePenaltyLength;
                                cornerCuttingMeta.SurfacePenaltyWillStack = cc.SurfacePenalty.SurfacePenaltyWillStack;
                                ccs |= CornerCuttingState.CuttingSurface;
                                break;
                            case TrackCornerCircle.CircleType.Generic:
                                cornerCuttingMeta.ResetPoint = sz.Start;
                                ccs |= CornerCuttingState.CuttingWarp;
                                break;
                        }

                        cornerCuttingMeta.AlwaysTrigger = sz.AlwaysTrigger;
                        cornerCuttingMeta.ZoneID = sz.Index;
                    }
                }
            }
        }

        // Flags from every matching circle are ORed together, so severity is chosen across all
        // zones.
        return GetMostSeverePenalty(ccs);
    }

    /// <summary>
    /// Order of severity is warp, then surface, then warning; for example Warp|Surface returns
    /// Warp.
    /// </summary>
    private static CornerCuttingState GetMostSeverePenalty(CornerCuttingState baseState)
    {
        if ((baseState & CornerCuttingState.CuttingWarp) != 0)
        {
            return CornerCuttingState.CuttingWarp;
        }

        if ((baseState & CornerCuttingState.CuttingSurface) != 0)
        {
            return CornerCuttingState.CuttingSurface;
        }

        if ((baseState & CornerCuttingState.CuttingWarning) != 0)
        {
            return CornerCuttingState.CuttingWarning;
        }

        return CornerCuttingState.None;
    }

    private void SetLastCornerCuttingInfringement(CornerCuttingState ccs, CornerCuttingMetaData cornerCuttingMetaData, int timeStamp)
    {
        if (!cornerCuttingMetaData.AlwaysTrigger)
        {
            // One infringement per zone per lap: with a stored 1, a second hit on lap 1 returns
            // here, and lap 2 records and stores 2.
            if (Racer.CurrentLap <= m_zoneToLapTriggeredMap[cornerCuttingMetaData.ZoneID])
            {
                return;
            }

            m_zoneToLapTriggeredMap[cornerCuttingMetaData.ZoneID] = (int)Racer.CurrentLap;
        }

        switch (ccs)
        {
            case CornerCuttingState.CuttingWarp:
                m_reset = cornerCuttingMetaData.ResetPoint;
                break;

            case CornerCuttingState.CuttingSurface:
                // A stacking penalty extends the running one; otherwise it restarts from now.
                // Length is scaled by 1000: 2.5 at 10000 ends at 12500, and a stacking 2.5 hit at
                // 11000 moves the end to 15000.
                if (!m_surfacePenaltyFinishTime.HasValue || !cornerCuttingMetaData.SurfacePenaltyWillStack)
                {
                    m_surfacePenaltyFinishTime = timeStamp;
                }

                m_surfacePenaltyFinishTime = m_surfacePenaltyFinishTime + (int)(cornerCuttingMetaData.SurfacePenaltyLength * 1000);
                break;
        }

        m_lastInfringement = ccs;
    }

    private void ResetInfringment()
    {
        m_lastInfringement = CornerCuttingState.None;
        m_reset = 0.0f;
    }

    /// <summary>
    /// Returns true when the circle should penalise. With a limit of 2, laps 2 and 3 warn and lap 4
    /// penalises; a second entry on an already warned lap returns false. AlwaysTrigger zones skip
    /// warnings.
    /// </summary>
    private bool HandleCornerCuttingWarnings(TrackCornerCircle circle, TrackZone zone)
    {
        LapTriggeredAndNumTriggers numWarnings;
        if (m_circleToNumTriggers.TryGetValue(circle, out numWarnings))
        {
            if (!zone.AlwaysTrigger)
            {
                if (Racer.CurrentLap > numWarnings.LapTriggered)
                {
                    if (numWarnings.NumTriggers < circle.NumWarningsBeforePenalty)
                    {
                        numWarnings.LapTriggered = Racer.CurrentLap;
                        numWarnings.NumTriggers++;
                        m_lastInfringement = CornerCuttingState.CuttingWarning;
                        // no penalty, but a warning, wait until we've reached our warning limit to trigger the penalty
                        return false;
                    }
                }
                else if (Racer.CurrentLap == numWarnings.LapTriggered)
                {
                    //return without warning if we've triggered a warning on this lap already
                    return false;
                }
            }
        }

        return true;
    }

    private void UpdateSurfacePenalty(int timeStamp)
    {
        if (m_surfacePenaltyFinishTime.HasValue)
        {
            // Strictly greater: a penalty ending at 12500 is still active at 12500 and clears at
            // 12501.
            if (timeStamp - m_surfacePenaltyFinishTime.Value > 0)
            {
                m_surfacePenaltyFinishTime = null;
                Racer.SetCarStateFlag(CarStateFlags.SurfacePenaltyForCornerCutting, false);
            }
        }
    }

    /// <summary>
    /// Only the most severe state sets a flag; a warp also cancels any surface penalty flag.
    /// </summary>
    private void CheckCornerCutting()
    {
        if ((m_lastInfringement & CornerCuttingState.CuttingWarp) == CornerCuttingState.CuttingWarp)
        {
            Racer.UserProperties[(byte)46] = true;
            Racer.SetCarStateFlag(CarStateFlags.BeingResetForCornerCutting, true);
            Racer.SetCarStateFlag(CarStateFlags.SurfacePenaltyForCornerCutting, false);
        }
        else if ((m_lastInfringement & CornerCuttingState.CuttingSurface) == CornerCuttingState.CuttingSurface)
        {
            Racer.SetCarStateFlag(CarStateFlags.SurfacePenaltyForCornerCutting, true);
        }
        else if ((m_lastInfringement & CornerCuttingState.CuttingWarning) == CornerCuttingState.CuttingWarning)
        {
            Racer.SetCarStateFlag(CarStateFlags.WarningForCornerCutting, true);
        }
    }
}

/// <summary>
/// Values from the circle and zone that matched, passed from EvaluateCornerCutting to
/// SetLastCornerCuttingInfringement.
/// </summary>
public struct CornerCuttingMetaData
{
    public float ResetPoint { get; set; }
    public float SurfacePenaltyLength { get; set; }
    public bool SurfacePenaltyWillStack { get; set; }
    public bool AlwaysTrigger { get; set; }
    public int ZoneID { get; set; }
}
