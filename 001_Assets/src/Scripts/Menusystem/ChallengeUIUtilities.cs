using UnityEngine;

public static class ChallengeUIUtilities
{
	public static string GetLocalisedDateString(Challenge c)
	{
		return Localiser.Instance.GetString(c.EventDate);
	}

	/// <summary>
	/// Padded with spaces so it sits between two names, giving "A vs B" with the localised word.
	/// </summary>
	public static string VersusString { get { return string.Format(" {0} ", Localiser.Instance.GetString("id_vs")); } }
	
	public static string GetContenderString(Challenge c)
	{
		// all challenges have a primary driver ID, but only some have a ghost driver
		LicensedTeamAsset.Driver d = c.PlayerTeam.Drivers[c.DriverID];
		string dName = Localiser.Instance.GetString(d.StringTableKey);
		switch(c.Mode)
		{
			case Challenge.ChallengeMode.TimeTrial: 
			case Challenge.ChallengeMode.Qualification: 
			{
				return dName + VersusString + Localiser.Instance.GetString("id_the_clock");
			}
			case Challenge.ChallengeMode.GP: 
			{
				return dName + VersusString + Localiser.Instance.GetString("id_the_grid");
			}
			case Challenge.ChallengeMode.ChaseTheAce:
			case Challenge.ChallengeMode.Duel: 
			{
				// ANY part of the ghost data set could be broken at this point.
				// We can't assert or crash if it's slightly broken, so just default to nothing and fail silently.
				if(c.GhostId < c.Ghosts.Count)
				{
					Challenge.GhostInformation ghost = c.Ghosts[c.GhostId];
					if(ghost != null && ghost.Team != null && ghost.DriverID < ghost.Team.Drivers.Length)
					{
						LicensedTeamAsset.Driver gDriver = ghost.Team.Drivers[ghost.DriverID];
						string gName = Localiser.Instance.GetString(gDriver.StringTableKey);
						return dName + VersusString + gName;
					}
				}
				break;
			}
		}
		
		// Tutorial, and any case whose ghost data failed the checks, returns an empty string.
		return string.Empty;
	}

	public static void PopulateTargets(Challenge c, ChallengePanel.TargetsUI targets)
	{
		// For Tutorial, the target roots keep whatever active state they already had; only the lap
		// label is written.
		if(c.Mode != Challenge.ChallengeMode.Tutorial)
		{
			// here we could also set up which mode goal is displayed
			targets.TimeTrial.Root.SetActive(c.Mode == Challenge.ChallengeMode.TimeTrial);
			targets.GrandPrix.Root.SetActive(c.Mode == Challenge.ChallengeMode.GP);
			targets.Duel.Root.SetActive(c.Mode == Challenge.ChallengeMode.Duel);
			targets.ChaseTheAce.Root.SetActive(c.Mode == Challenge.ChallengeMode.ChaseTheAce);
			targets.Qualification.Root.SetActive(c.Mode == Challenge.ChallengeMode.Qualification);
		}

		switch(c.Mode)
		{
			case Challenge.ChallengeMode.Tutorial:
			{
				// it's very likely we don't want to display anything here except the lap count
				targets.TimeTrial.TimeTargetLabel.text = string.Format("{0} {1}", c.LapCount, Localiser.Instance.GetString("id_laps"));
				break;
			}
			case Challenge.ChallengeMode.TimeTrial:
			{
				targets.TimeTrial.TimeTargetLabel.text = RaceHUD.FormatRaceTime(c.Goals[0].GoalTarget);
				break;
			}
			case Challenge.ChallengeMode.Qualification:
			{
				// NOT GUARANTEED TO KEEP QUALIFICATION TIMES IN DESCENDING ORDER
				targets.Qualification.Lap1TargetLabel.text = RaceHUD.FormatRaceTime(c.Goals[2].GoalTarget);
				targets.Qualification.Lap2TargetLabel.text = RaceHUD.FormatRaceTime(c.Goals[1].GoalTarget);
				targets.Qualification.Lap3TargetLabel.text = RaceHUD.FormatRaceTime(c.Goals[0].GoalTarget);
				break;
			}
			case Challenge.ChallengeMode.GP:
			{
				// A goal of 1 looks up the string key "id_ord_1".
				targets.GrandPrix.PositionLabel.text = Localiser.Instance.GetString(GetOrdinalID(c.Goals[0].GoalTarget));
				break;
			}
			case Challenge.ChallengeMode.Duel:
			{
				if(c.GhostId < c.Ghosts.Count)
				{
					Challenge.GhostInformation ghost = c.Ghosts[c.GhostId];
					if(ghost != null && ghost.Team != null && ghost.DriverID < ghost.Team.Drivers.Length)
					{
						LicensedTeamAsset.Driver gDriver = ghost.Team.Drivers[ghost.DriverID];
						string gName = Localiser.Instance.GetString(gDriver.StringTableKey);
						targets.Duel.TargetDriverLabel.text = gName;
					}
				}
				break;
			}
			case Challenge.ChallengeMode.ChaseTheAce:
			{
				targets.ChaseTheAce.DriverPositionLabel.text = Localiser.Instance.GetString(GetOrdinalID(c.Goals[0].GoalTarget));
				break;
			}
		}
	}

	public static string GetOrdinalID(int num)
	{
		return "id_ord_" + num;
	}
}
