namespace Master.Operations
{
	/// <summary>
	/// Int-backed. Codes are grouped by tens: 11-12, 20-21, 30-31 and 40.
	/// </summary>
	public enum ServerToServerCode
	{
        RegisterGameServer = 11, // 0x0B
        UserJoinedTemp = 12, // 0x0C
        UserFinishedRace = 20, // 0x14
        GetUserInfo = 21, // 0x15
        QueuePosition = 30, // 0x1E
        LoginStateUpdate = 31, // 0x1F
        LogCheatingResult = 40, // 0x28
    }
}
