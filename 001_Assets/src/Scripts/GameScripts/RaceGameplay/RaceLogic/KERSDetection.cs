/*
 * Sets the ResetKers in-race event flag on every racer at initialisation, and again whenever a
 * racer's CurrentLap rises above the lap stored for it. Each racer's last seen lap is kept in a
 * private list. RaceReset rebuilds that list, so a reset raises the flag again.
 */
using UnityEngine;
using MF1ServerOperations;
using static MF1ServerOperations.InRaceEvent;
using System.Collections.Generic;
using MF1ServerOperations.Shared.Race;

public class KERSDetection : RaceLogic 
{
	
	private class RacerKERSData
	{
		public ClientRacer Racer;
		public int LastLapCount;
	}
	
	private List<RacerKERSData> m_racerKERSData = new List<RacerKERSData>();
	
	public override void Initialise (ClientRaceDataProvider dataProvider)
	{
		for(int i = 0; i < dataProvider.ClientRacers.Count; ++i) {
			ClientRacer racer = dataProvider.ClientRacers[i];
			m_racerKERSData.Add (new RacerKERSData() {
				Racer = racer,
				LastLapCount = racer.CurrentLap
			});
			racer.InRaceEventFlags = InRaceEventFlags.ResetKers;
		}
	}
	
	public override void RaceReset (ClientRaceDataProvider dataProvider)
	{
		m_racerKERSData.Clear();
		Initialise(dataProvider);
	}
	
    // This should run after the position checking logic.
	public override void Update (ClientRaceDataProvider dataProvider)
	{
		for(int i = 0; i < m_racerKERSData.Count; ++i) {
			RacerKERSData data = m_racerKERSData[i];
			// Only an increase fires the flag, and the stored count then catches up, so each lap
			// change raises it once.
			if(data.Racer.CurrentLap > data.LastLapCount) {
				data.Racer.InRaceEventFlags = InRaceEventFlags.ResetKers;	// Force to drop into KERS on crossing a line
				data.LastLapCount = data.Racer.CurrentLap;
			}
		}
	}
}
