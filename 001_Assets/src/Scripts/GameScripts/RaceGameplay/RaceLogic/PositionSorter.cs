/*
 * Ranks all racers every frame, before and during the race, and writes each racer's RacePosition,
 * with 1 for the leader. The list is kept sorted ascending by CompareRacers, so the leader sits
 * last and positions run from Count down to 1. Initialise and RaceReset rebuild the list and also
 * store a starting grid position in each racer's properties. In Update, a local racer following a
 * ghost that is not ignored takes the ghost's position.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Elvevik.Sorts;
using MF1ServerOperations.Shared.Race;

public class PositionSorter : RaceLogic
{
    private const byte POSITION_ON_GRID_KEY = 55;

    public class SortedRacer
    {
        public SortedRacer(ClientRacer racer)
        {
            Racer = racer;
        }

        public ClientRacer Racer { get; set; }

        /// <summary>
        /// True once CurrentLap passes the race's LapCount, and never while LapCount is null.
        /// </summary>
        public bool HasFinished
        {
            get
            {
                return GameSession.RaceState.LapCount != null && Racer.CurrentLap > GameSession.RaceState.LapCount ? true : false;
            }
        }

        public int TotalTime
        {
            get { return Racer.LastLapFinishTime - Racer.RaceStartTime; }
        }

        public float Progress
        {
            get { return Racer.CurrentLap + Racer.LapProgress; }
        }
    }

    private List<SortedRacer> m_sortedRacers;

    private static Comparison<SortedRacer> s_racerComparison = new Comparison<SortedRacer>(CompareRacers);

    public override void Initialise(ClientRaceDataProvider dataProvider)
    {
        m_sortedRacers = new List<SortedRacer>();
        foreach(ClientRacer racer in dataProvider.ClientRacers) {
            m_sortedRacers.Add(new SortedRacer(racer));
        }

        SortAndAssignInitialPositions();
    }

    public override void RaceReset(ClientRaceDataProvider dataProvider)
    {
        Initialise(dataProvider);
    }

    /// <summary>
    /// Sorts ascending, so a higher result means further ahead. Ignored racers compare lowest and
    /// finishers highest. Two finishers compare by total time, with the longer time lower, and
    /// everyone else compares by lap plus lap fraction.
    /// </summary>
    private static int CompareRacers(SortedRacer a, SortedRacer b)
    {
        // Ignored cars always go to the back.
        if (a.Racer.Ignore && b.Racer.Ignore == false)
        {
            return -1;
        }
        if (a.Racer.Ignore == false && b.Racer.Ignore)
        {
            return 1;
        }
        
        // Finished cars always behind cars that are still racing.
        if (a.HasFinished && b.HasFinished) {
            float tA = a.TotalTime;
            float tB = b.TotalTime;
            return tA > tB ? -1 : tA < tB ? 1 : 0;
        }
        else {
            // When we've got one that has finished and one that has not finished, we don't need to bother looking at the distances.
            if (a.HasFinished && !b.HasFinished)
            {
                return 1;
            }
            else if (!a.HasFinished && b.HasFinished)
            {
                return -1;
            }
            else {
                return a.Progress.CompareTo(b.Progress);
            }
        }
    }

    private void SortAndAssignInitialPositions()
    {
        m_sortedRacers.Sort(new Comparison<SortedRacer>(CompareRacers));
        // Positions are handed out from the end: three racers sorted as [ignored, progress 2.3,
        // progress 2.7] get grid positions 3, 2 and 1.
        int position = m_sortedRacers.Count;
        foreach(SortedRacer r in m_sortedRacers) {
            r.Racer.UserProperties[POSITION_ON_GRID_KEY] = position;
            r.Racer.HavePropertiesUpdated = true;
            position --;
        }
    }
    
    private void SortAndAssignPositions()
    {
        // Insertion sort with a cached comparison, which does little work when last frame's order
        // is nearly unchanged. Position is Count minus index, stored as a byte.
        InsertionSort.Sort<SortedRacer>(m_sortedRacers, s_racerComparison);
        
        for(int i = 0; i < m_sortedRacers.Count; ++i) {
            m_sortedRacers[i].Racer.RacePosition = (byte)(m_sortedRacers.Count - i);
        }
    }

    public override void Update(ClientRaceDataProvider dataProvider)
    {
        // Also runs while ReadyToStart, so positions are current before the race begins.
        if (dataProvider.RaceState == Master.Operations.ERaceStates.Racing || dataProvider.RaceState == Master.Operations.ERaceStates.ReadyToStart)
        {
            SortAndAssignPositions();
            // When a ghost is followed and is not ignored, the local racer shows the ghost's
            // position.
            if (dataProvider.GhostToFollow != 0) {
                // Get the ghost and set our positions to theirs.
                ClientRacer ghost = dataProvider.ClientRacerMap[dataProvider.GhostToFollow];
                if (!ghost.Ignore) {
                    dataProvider.LocalRacer.RacePosition = ghost.RacePosition;
                }
            }
        }
    }

    public override void OnGUI(ClientRaceDataProvider dataProvider)
    {
        GUILayout.BeginVertical();
        GUILayout.FlexibleSpace();
        GUILayout.BeginVertical("box");

        for (int i = 0; i < m_sortedRacers.Count; ++i)
        {
            ClientRacer racer = m_sortedRacers[i].Racer;

            if (racer.User != null && racer.User.CarPointer != null)
            {
                string racerType = string.Empty;
                
                // Actor number 1 is labelled Player, and other racers use their first CarModel's
                // object name.
                if (racer.User.ActorNumber == 1)
                {
                    racerType = "Player";
                }
                else
                {
                    CarModel cm = racer.User.CarPointer.GetComponentInChildren<CarModel>();
                    if (cm != null)
                    {
                        racerType = cm.name;
                    }
                }

                // Show debug positions of all racers.
                GUILayout.Label(string.Format("{0} - {1} {2:0.000} (L1S: {3}) I:{4}", racer.RacePosition, racerType, m_sortedRacers[i].Progress, racer.OnLapOne, racer.Ignore));
            }
        }

        GUILayout.EndVertical();
        GUILayout.EndVertical();
    }
}
