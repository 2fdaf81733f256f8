namespace Master.Operations
{
	// The byte keys of a race result in its hashtable.
	public enum RaceResultParamCodes : byte
	{
		State,
		CompletedLaps,
		LapProgress,
		FinishTime,
		FastestLap,
		ActorName,
		ActorNumber,
		UserID,
		RacePosition,
		ObjectivePosition,
		GoldBoost,
		TPBoost,
		LicensedTeamID,
		LicensedDriverID,
		CupInformation,
		CarCPI,
		GridStartPosition,
		CompletedFastestLap,
		BeatenLicensedTeams,
		EntryGhost,
	}
}
