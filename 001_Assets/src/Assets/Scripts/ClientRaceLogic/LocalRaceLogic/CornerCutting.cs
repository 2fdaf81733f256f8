using System.Collections.Generic;
using Master.Operations;

/// <summary>
/// This is an example of a Race Logic component that runs with each update of the race.
/// What this will do is calculate the distance travelled outside of the grid so that we can penalise
/// corner cutting with a time penalty.
/// </summary>
public class CornerCutting : RaceLogic
{
	private List<CornerCuttingData> m_cornerCuttingData	= new List<CornerCuttingData>();

	/// <summary>
	/// Creates one corner-cutting record per non-null racer. Each record is flagged for time trial
	/// when the race type is either time-trial kind.
	/// </summary>
	public override void Initialise(ClientRaceDataProvider dataProvider)
	{
		// We allocate the data for each Racer for corner-cutting if we know it should use it.
		foreach(ClientRacer racer in dataProvider.ClientRacers)
		{
			if(racer != null)
			{
				CornerCuttingData data		= new CornerCuttingData();
				data.Racer					= racer;
				m_cornerCuttingData.Add(data);

				bool isTimeTrial			= false;
				if(GameSession.RaceState.RaceStateType == RaceStateType.CustomTimeTrial || GameSession.RaceState.RaceStateType == RaceStateType.LicensedTimeTrial)
				{
					isTimeTrial = true;
				}

				data.Initialise(dataProvider.TrackCornerData, isTimeTrial);
			}
		}
	}

	public override void Update(ClientRaceDataProvider dataProvider)
	{
		// Run corner cutting processing.
		foreach(CornerCuttingData data in m_cornerCuttingData)
		{
			if(data.Racer != null && data.Racer.IsGhost == false)	// Ghosts don't take part in corner cutting, how could it be cheating, no-one was playing lol
			{
				// Each record gets the shared track corner data and the provider's current
				// timestamp.
				data.Update(dataProvider.TrackCornerData, dataProvider.Timestamp);
			}
		}
	}
}
