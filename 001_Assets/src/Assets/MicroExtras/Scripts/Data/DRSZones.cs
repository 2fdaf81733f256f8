using System;
using System.Collections.Generic;
using MicroF1.GameData;
using Shared;
using Shared.Race;

/// <summary>
/// Gives DRS to racers who cross a detection point within the split time of the racer who crossed
/// it before them.
/// </summary>
public class DRSZones : RaceLogic
{
    // Members
    private List<DRSData> m_drsData;
    /// <summary>
    /// The number of zones credited per detection. It becomes 2 when detection points are shared.
    /// </summary>
    private int m_drsZonesActivated = 1;
    /// <summary>
    /// Crossings on laps before this one are not detected.
    /// </summary>
    private int m_activateDRSOnLap  = 2;
    /// <summary>
    /// In timestamp units. Zero or less makes every detected crossing activate.
    /// </summary>
    private float m_activateDRSSplitTime = 1000.0f;

    // DRS Detection Points
    private Dictionary<float, int?> m_detectionPointData;


    private struct Position
    {
        public float NormalisedTrackPosition { get; set; }
        public int Timestamp { get; set; }
    }

    private class DRSData
    {
        /// <summary>
        /// [0] is the previous frame and [1] is the current one.
        /// </summary>
        public Position[] NormalisedPosition = new Position[2];

        public DRSData(ClientRacer racer)
        {
            Racer = racer;
            InDRSZone = false;
            IsValid = false;
            NumActivatedDRSZones = 0;
        }

        public ClientRacer Racer { get; set; }

        private bool m_inDRSZone;
        /// <summary>
        /// Acts only on a change. Entering a zone consumes one activation, and leaving does not
        /// refund it.
        /// </summary>
        public bool InDRSZone
        {
            get
            {
                return m_inDRSZone;
            }
            set
            {
                if ( value != m_inDRSZone )
                {
                    m_inDRSZone = value;
                    if ( Racer != null )
                    {
                        Racer.UserProperties[(byte)47] = value;
                        Racer.HavePropertiesUpdated = true;
                    }

                    // Need to remove a DRS point if we're now in a DRS zone.
                    if ( value )
                    {
                        NumActivatedDRSZones--;
                    }
                }
            }
        }

        private int m_numActivatedDRSZones;
        /// <summary>
        /// DetectedForDRS follows the count: any non-zero value sets it and zero clears it.
        /// </summary>
        public int NumActivatedDRSZones
        {
            get
            {
                return m_numActivatedDRSZones;
            }
            set
            {
                if ( m_numActivatedDRSZones != value )
                {
                    m_numActivatedDRSZones = value;
                    if (m_numActivatedDRSZones == 0)
                    {
                        Racer.SetCarStateFlag(CarStateFlags.DetectedForDRS, false);
                    }
                    else
                    {
                        Racer.SetCarStateFlag(CarStateFlags.DetectedForDRS, true);
                    }
                }
            }
        }

        public bool IsValid { get; set; }
        public int Timestamp { get; set; }
    }

    /// <summary>
    /// Sorts by timestamp, ascending.
    /// </summary>
    private static Comparison<DRSData>
        s_racerAndTimestampComparer = (r1, r2) =>
        {
            return r1.Timestamp-r2.Timestamp;
        };
        

    public override void Initialise(ClientRaceDataProvider dataProvider)
    {
        TrackCornerMarkup trackCornerMarkup = dataProvider.TrackCornerData;
        
        base.Initialise(dataProvider);

        m_drsData = new List<DRSData>();

        foreach (ClientRacer racer in dataProvider.ClientRacers)
        {
            DRSData data = new DRSData(racer);
            m_drsData.Add(data);
        }

        // Initialise lookup for DRS detection points

        m_detectionPointData = new Dictionary<float, int?>(); 

        if (trackCornerMarkup != null)
        {
            foreach (TrackDRSZone drsZone in trackCornerMarkup.DRSZoneLookup.Values)
            {
                if (!m_detectionPointData.ContainsKey(drsZone.DRSDetectionPoint))
                {
                    m_detectionPointData.Add(drsZone.DRSDetectionPoint, null);
                }
                else
                {
                    // Several DRS zones share this detection point, so each detection activates two zones.
                    m_drsZonesActivated = 2;
                }
            }
        }
    }

    /// <summary>
    /// Zeroing the counts before dropping the data clears the DetectedForDRS flags and zone
    /// properties on the racers. Re-initialising also forgets detection timestamps and marks
    /// positions invalid.
    /// </summary>
    public override void RaceReset(ClientRaceDataProvider dataProvider)
    {
        foreach ( DRSData drsData in m_drsData )
        {
            drsData.NumActivatedDRSZones = 0;
            drsData.InDRSZone = false;
        }

        m_drsData.Clear();
        Initialise(dataProvider);
    }

    public override void Update(ClientRaceDataProvider dataProvider)
    {
        Dictionary<float, List<DRSData>> detectionPointLookup = new Dictionary<float, List<DRSData>>();
        List<float> processed = new List<float>();

        TrackCornerMarkup trackCornerMarkup = dataProvider.TrackCornerData;
        if ( trackCornerMarkup != null )
        {
            foreach ( TrackDRSZone drsZone in trackCornerMarkup.DRSZoneLookup.Values )
            {
                // Shared detection points are evaluated once per frame, so a racer is not queued
                // twice for the same point.
                if ( processed.Contains( drsZone.DRSDetectionPoint ) )
                {
                    // Already processed this particular detection point.
                }
                else
                {
                    List<DRSData> unactivatedDRSZones = null;

                    if ( !detectionPointLookup.TryGetValue( drsZone.DRSDetectionPoint, out unactivatedDRSZones ) )
                    {
                        unactivatedDRSZones = new List<DRSData>();
                        detectionPointLookup[ drsZone.DRSDetectionPoint ] = unactivatedDRSZones;
                    }

		            foreach ( DRSData drsData in m_drsData )
                    {
                        ClientRacer racer = drsData.Racer;

                        // Protect against racers that have been removed.
                        if ( racer != null )
                        {
                            drsData.NormalisedPosition[ 1 ].NormalisedTrackPosition = racer.NormalisedTrackPosition;
                            drsData.NormalisedPosition[ 1 ].Timestamp = dataProvider.Timestamp;

                            // Check if a car passed a DRS detection point this frame.

                            if ( drsData.IsValid )
                            {
                                // Doing a lap count check here so that the first laps don't get reported,
                                // even if they somehow pass a DRS detection point.
                                if (racer.CurrentLap >= m_activateDRSOnLap)
                                {
                                    Position lastPos = drsData.NormalisedPosition[0];
                                    Position newPos = drsData.NormalisedPosition[1];

                                    // A strict below-then-at-or-above test. It also keeps the
                                    // interpolation denominator positive.
                                    if (lastPos.NormalisedTrackPosition < drsZone.DRSDetectionPoint && 
                                        newPos.NormalisedTrackPosition >= drsZone.DRSDetectionPoint)
                                    {
                                        // Interpolate the timing of when the racer passed the detection point so we can work out exactly who passed the point first.
                                        float donePortion = (drsZone.DRSDetectionPoint - lastPos.NormalisedTrackPosition) /
                                                            (newPos.NormalisedTrackPosition - lastPos.NormalisedTrackPosition);

                                        int timestampPassedDetectionPoint = ( int )( lastPos.Timestamp + ( ( newPos.Timestamp - lastPos.Timestamp ) * donePortion ) );
                                        drsData.Timestamp = timestampPassedDetectionPoint;

                                        // Store the racer along with the time he passed the detection point.
                                        unactivatedDRSZones.Add(drsData);
                                    }
                                }
                            }
                        }
                    }

                    processed.Add( drsZone.DRSDetectionPoint );
                }
            }

            // Keep this frame's positions for the next, once every detection point has seen them.
            foreach ( DRSData drsData in m_drsData )
            {
                if ( drsData.Racer != null )
                {
                    drsData.NormalisedPosition[ 0 ].NormalisedTrackPosition = drsData.NormalisedPosition[ 1 ].NormalisedTrackPosition;
                    drsData.NormalisedPosition[ 0 ].Timestamp = drsData.NormalisedPosition[ 1 ].Timestamp;

                    drsData.IsValid = true;
                }
            }

            // Test each unactivated DRS point.

            foreach ( float detectionPoint in detectionPointLookup.Keys )
            {
                if ( detectionPointLookup[ detectionPoint ] != null )
                {
                    List<DRSData> unactivatedDRSZones = detectionPointLookup[detectionPoint];

                    // Sort racers by the time they passed the detection point.
                    unactivatedDRSZones.Sort(s_racerAndTimestampComparer);

                    for (int i = 0; i < unactivatedDRSZones.Count; i++)
                    {
                        DRSData currentRacer = unactivatedDRSZones[i];
                        // This may be a racer from an earlier frame.
                        int? previousRacerTimestamp = m_detectionPointData[detectionPoint];

                        // Activate DRS if this racer passed within the split time of the previous racer,
                        // then store this racer's time for the next racer that passes.
                        if ((previousRacerTimestamp != null && 
                            currentRacer.Timestamp - previousRacerTimestamp < m_activateDRSSplitTime) ||
                            m_activateDRSSplitTime <= 0)
                        {
                            currentRacer.NumActivatedDRSZones += m_drsZonesActivated;
                        }

                        // An equal timestamp keeps the stored one.
                        if (previousRacerTimestamp == null || currentRacer.Timestamp - previousRacerTimestamp > 0)
                        {
                            m_detectionPointData[detectionPoint] = currentRacer.Timestamp;
                        }
                    }
                }
            }


            // Test if any active drivers have exited the DRS zone so we can allow them to activate it again elsewhere.

            foreach ( DRSData drsData in m_drsData )
            {
                // Only racers holding activations, or already in a zone, are rechecked. The setter
                // consumes an activation on entry.
                if (drsData.Racer != null && (drsData.Racer.GetCarStateFlag(CarStateFlags.DetectedForDRS) || drsData.InDRSZone))
                {
                    drsData.InDRSZone = IsInDRSZone(trackCornerMarkup, drsData.Racer.NormalisedTrackPosition);
                }
            }
        }
    }

    /// <summary>
    /// The first zone containing the progress decides. If its Index is not in DRSZoneLookup, the
    /// result is false even when a later zone matches.
    /// </summary>
    private static bool IsInDRSZone(TrackCornerMarkup trackCornerMarkup, float normalisedProgress)
    {
        foreach ( TrackZone trackZone in trackCornerMarkup.DRSZones )
        {
            if ( trackZone.ProgressInZone( normalisedProgress ) )
            {
                // If the track zone is a DRS zone, return true in this case, otherwise break and return false.
                if ( trackCornerMarkup.DRSZoneLookup.ContainsKey( trackZone.Index ) )
                {
                    return true;
                }
                break;
            }
        }

        return false;
    }
}
