/*
 * Splits each lap into three sectors and works out how long each racer took in each one.
 * Initialise builds a RacerSectorData per racer from the racer's starting track position.
 * RaceReset first writes sector 1 back to each racer's properties, then rebuilds the list. Update
 * runs only while the race state is Racing. It publishes each completed sector time and the
 * current sector through the racer's UserProperties and sets HavePropertiesUpdated.
 */
using UnityEngine;
using System.Collections.Generic;
using Shared.Race;
using Master.Operations;

public class SectorTimes : RaceLogic
{
	/// <summary>
	/// Sectors are numbered 1 to 3. The value 0 is used only as a "no sector found" marker during
	/// Update.
	/// </summary>
	private const int c_numSectorsPerTrack = 3;
	
	private List<RacerSectorData> m_racerSectorData = new List<RacerSectorData>();
	
	public override int UpdatePriority
	{
		get{ return 0; }
	}

	
	public override void Initialise (ClientRaceDataProvider dataProvider)
	{
		// Appends to m_racerSectorData without clearing it, so a second call duplicates every
		// racer. RaceReset clears the list first.
		for (int i=0; i < dataProvider.ClientRacers.Count; ++i)
		{
			RacerSectorData racerData = new RacerSectorData { Racer = dataProvider.ClientRacers[i],
																	CurrentSector=1,
																	LastSector=1,
																	NextSector=2,
																	SectorTimes = new int[c_numSectorsPerTrack],
																	SectorTimesRunningTotal=0,
																	LastCompletedSectorTime=0,
																	LastLapNum=0};

			
			racerData.Racer.User.ResetSectorData();
	
			// Search for the sector the car starts in
			foreach(byte sectorID in dataProvider.TrackCornerData.SectorZones.Keys)
			{				
				// When no zone contains the start position, CurrentSector keeps its initial value
				// of 1.
				TrackZone zone = dataProvider.TrackCornerData.SectorZones[sectorID];
				if (zone.ProgressInZone(racerData.Racer.NormalisedTrackPosition))
				{
					racerData.CurrentSector = sectorID;
					break;
				}
			}
			
			racerData.LastSector = racerData.CurrentSector;
			
			racerData.LastLapNum=racerData.Racer.CurrentLap;

			// NextSector works out from CurrentSector. This is for the 3 sector idea
			racerData.NextSector = (byte)(racerData.CurrentSector+1);
			// Wraps past the last sector. Starting in sector 3 gives 4, which becomes 1.
			if (racerData.NextSector > c_numSectorsPerTrack)
				racerData.NextSector = 1;
			
			
			
			m_racerSectorData.Add(racerData);
		}
	}
	
	
	public override void RaceReset(ClientRaceDataProvider dataProvider)
	{
		for (int i=0; i < m_racerSectorData.Count; ++i)
		{
			RacerSectorData racerData = m_racerSectorData[i];
				
			// Uses the old entries before they are cleared, so every racer advertises sector 1
			// again.
			racerData.Racer.UserProperties[EGameplayParameters.Sector] = (byte)1;
			racerData.Racer.HavePropertiesUpdated = true;
		}
		
		m_racerSectorData.Clear();
		
		Initialise(dataProvider);
	}
	
	
	public override void Update(ClientRaceDataProvider dataProvider)
	{
		if (dataProvider.RaceState == ERaceStates.Racing)
		{				
			for (int i=0; i < m_racerSectorData.Count; ++i)
			{
				RacerSectorData racerData = m_racerSectorData[i];
				TrackZone sectorZone = null;
				
				
				// trying to work out if the car has completed a lap. We do this by comparing the current lap against the last loop number
				if ((racerData.Racer.CurrentLap) > racerData.LastLapNum && racerData.Racer.CurrentLap>=2)
				{
						

					// The final sector's time is the lap time minus the sectors already timed. For
					// example, a LastLapTime of 90000 and a running total of 60000 give 30000, and
					// the total then restarts at 0 for the new lap.
					racerData.LastCompletedSectorTime = racerData.Racer.LastLapTime - racerData.SectorTimesRunningTotal;
					racerData.SectorTimesRunningTotal=0;		
					racerData.SectorTimes[2] = racerData.LastCompletedSectorTime;

					racerData.CurrentSector = 1;
									
					// Communicate current sector through properties				
					racerData.Racer.UserProperties[EGameplayParameters.SectorTime] = (long)racerData.LastCompletedSectorTime;
					racerData.Racer.UserProperties[EGameplayParameters.Sector] = racerData.CurrentSector;
					racerData.Racer.HavePropertiesUpdated = true;
	
					// Some reset stuff for the first sector
					racerData.LastLapNum = racerData.Racer.CurrentLap;
					// The car is now in sector 1, so the next sector to time is 2.
					racerData.NextSector = 2;

				} 
				else if (dataProvider.TrackCornerData.SectorZones.TryGetValue(racerData.CurrentSector, out sectorZone))
				{
					// A position of exactly 0 or 1 (the start line) is replaced by float.Epsilon,
					// so both ends of the track test as the very start of the lap.
					float normPos = (racerData.Racer.NormalisedTrackPosition == 1.0f || racerData.Racer.NormalisedTrackPosition == 0.0f) 
										? float.Epsilon 
										: racerData.Racer.NormalisedTrackPosition;
					if (sectorZone.ProgressInZone(normPos) == false)
					{
						racerData.LastSector = racerData.CurrentSector;
						// Cleared to 0 so that the search below can show whether any other zone
						// contains the car.
						racerData.CurrentSector = 0;
								
						// Lets find the sector the car is currently in
						foreach(byte sectorID in dataProvider.TrackCornerData.SectorZones.Keys)
						{				
							TrackZone zone = dataProvider.TrackCornerData.SectorZones[sectorID];
							// Skips the zone just left, so the car cannot be matched to the sector
							// it came from.
							if ((sectorZone != zone) && (zone.ProgressInZone(normPos)))
							{
								racerData.CurrentSector = sectorID;				
								break;
							}
						}
						
						// Did the car go through the wrong checkpoint. Generally do not want minus times!
						if (racerData.CurrentSector==0)
							continue;
					
						int tempSector = racerData.LastSector+1;	// Generally the previous sector plus one...
						if (tempSector > c_numSectorsPerTrack)
							tempSector = 1;
					
						// Only a move forward by exactly one sector is accepted. For example,
						// leaving sector 2 into sector 1 expects sector 3, so the car stays in
						// sector 2 and no time is recorded.
						if (racerData.CurrentSector != tempSector)
							racerData.CurrentSector = racerData.LastSector;
													
						if (racerData.CurrentSector == racerData.NextSector)
						{			
							if (racerData.NextSector==1)
							{
								// Dont do anything until we have passed the starting point
							}
							else
							{
								// The time since the last split is the current lap time minus the
								// running total. For example, entering sector 3 at 55000 with a
								// total of 25000 gives 30000, and the total becomes 55000. The
								// time is stored in the slot of the sector just entered.
								racerData.LastCompletedSectorTime = racerData.Racer.CurrentLapTime - racerData.SectorTimesRunningTotal;
								racerData.SectorTimesRunningTotal += racerData.LastCompletedSectorTime;
								racerData.SectorTimes[racerData.CurrentSector-1] = racerData.LastCompletedSectorTime;	// Minus 1 due to zero based array
							
								// Communicate current sector through properties				
								racerData.Racer.UserProperties[EGameplayParameters.SectorTime] = (long)racerData.LastCompletedSectorTime;
								racerData.Racer.UserProperties[EGameplayParameters.Sector] = racerData.CurrentSector;
								racerData.Racer.HavePropertiesUpdated = true;
							}
							
							// Advanced even when the split at sector 1 is skipped, so the expected
							// order stays 1, 2, 3.
							racerData.NextSector++;
							if (racerData.NextSector > c_numSectorsPerTrack)
								racerData.NextSector = 1;
						}
					}
				}
			}
		}
	}
	
	
	/// <summary>
	/// A class rather than a struct, so changes made through the local racerData variable in Update
	/// persist in the list.
	/// </summary>
	private class RacerSectorData
	{
		public ClientRacer Racer { get; set; }
		public byte CurrentSector { get; set; }
		public byte LastSector { get; set; }
		public byte NextSector { get; set;}
		public int[] SectorTimes { get; set; }
		public int SectorTimesRunningTotal { get; set; }
		public int LastCompletedSectorTime { get; set; }
		public int LastLapNum { get; set; }
	}
}
