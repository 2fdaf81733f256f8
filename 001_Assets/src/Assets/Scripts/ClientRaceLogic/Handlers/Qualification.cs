using System.Linq;
using MicroF1.GameData;
using MF1ServerOperations.Shared.Race;

/// <summary>
/// Qualification race is a race where you are racing until you have exceeded the challenge time.
/// After that you quit the race and the challenge is complete, if you haven't completed the race in the
/// challenge then you get a ride failed result.
/// </summary>
public class Qualification : RaceLogic
{
	private int m_lastLap;

	public override void RaceStart(ClientRaceDataProvider dataProvider)
	{
		// Remember the last lap so we can check each race update for laps being completed.
		m_lastLap = dataProvider.LocalRacer.CurrentLap;
	}

	public override void RaceReset(ClientRaceDataProvider dataProvider)
	{
		m_lastLap = 0;
	}

	public override void Update(ClientRaceDataProvider dataProvider)
	{
		ClientRacer racer = dataProvider.LocalRacer;

		if(m_lastLap < racer.CurrentLap)	// This has to use a less than and not equals as some lap perfect frames are skipped.
		{
			// m_lastLap is 0 after a reset, so the first lap seen after it is only recorded, not
			// checked.
			if(m_lastLap > 0)
			{
				int          lastLapTime = racer.LapTimes[m_lastLap - 1];

				// An entry is added to the front of the goal times list for the current lap challenge time!
				// thus we subtract the last lap from the total count and then zero-index that index. Hence something like:
				int          onLap       = ChallengeContext.CurrentChallengeInstance.GoalTargets.Count - m_lastLap;

				int lapGoal = ChallengeContext.CurrentChallengeInstance.GoalTargets[onLap].GoalTarget;

				// A lap slower than its goal ends the race, and an equal time passes.
				if(lastLapTime > lapGoal)
				{
					dataProvider.ShouldEndRace = true;
				}
			}

			// Always update last lap here too
			m_lastLap = racer.CurrentLap;
		}
	}
}
