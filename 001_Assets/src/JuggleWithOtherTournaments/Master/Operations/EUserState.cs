namespace Master.Operations
{
	// Sent as a byte under EUserProperties.State.
	public enum EUserState : byte
	{
		None,
		Loading,
		Loaded,
		Racing,
		Completed,
	}
}
