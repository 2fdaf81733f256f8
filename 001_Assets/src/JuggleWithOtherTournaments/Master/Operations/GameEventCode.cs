namespace Master.Operations
{
	public enum GameEventCode : byte
	{
		PositionUpdate,
		PropertiesUpdate,
		SetReady,
		SetRaceStartTime,
		UserJoined,
		UserLeft,
		RaiseErrorEvent,
		SetRacerGridPosition,
		InRaceEvent,
		RaceLoaded,
		RaceWorldUpdate,
		UserPropertiesUpdate,
	}
}
