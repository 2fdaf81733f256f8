namespace Master.Operations
{
	// The keys UserState reads from a user's property hashtable: the keys the race logic writes (UserProperties).
	public enum EUserProperties : byte
	{
		Name = UserProperties.Username,
		Ssid = UserProperties.SSID,
		State = UserProperties.State,
		LapsCompleted = UserProperties.LapsCompleted,
		Host = UserProperties.IsHost,
		ColorSwatch = UserProperties.ColorSwatchID,
		AIControlled = UserProperties.AIClient,
		UserRaceId = UserProperties.ActorNumber,
		GridStartPosition = UserProperties.GridStartPosition,
		ObjectivePosition = UserProperties.ObjectivePosition,
		TeamId = UserProperties.LicensedTeamID,
		DriverId = UserProperties.LicensedDriverID,
		NormalisedStartPosition = UserProperties.NormalisedStartPosition,
		TeamName = UserProperties.TeamName,
		Nationality = UserProperties.NationalityID,
		CarCPI = UserProperties.CarCPI,
		DRSInZone = UserProperties.InDRSZone,
		CurrentSector = UserProperties.CurrentSector,
		TimeInSector = UserProperties.LastCompletedSectorTime,
		BestTimeInSeconds = UserProperties.PersonalBest,
		CarStateFlags = UserProperties.ForcedCarState,
		Position = UserProperties.ForcedPosition,
	}
}
