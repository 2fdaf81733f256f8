namespace Master.Operations
{
	// Sent as a byte under RaceStateProperties.State; the order matters (states are compared with < and >).
	public enum ERaceStates : byte
	{
		SetupSession,
		Initialised,
		Loading,
		ReadyToStart,
		RollingStart,
		Racing,
		WaitingToFinish,
		Finished,
		Done = Finished,	// The race's end is set as Done and read as Finished: one state.
	}
}
