namespace Master.Operations
{
	/// <summary>
	/// Int-backed, unlike the byte-backed enums beside it, and every member has an explicit number.
	/// </summary>
	public enum RaceStateProperties
	{
		/// <summary>
		/// 71 to 79 form one block, and the numbers 80 to 97 have no member.
		/// </summary>
		MaxPlayer = 71, // 0x47
		IsVisible = 72, // 0x48
		IsOpen = 73, // 0x49
		PlayerCount = 74, // 0x4A
		Removed = 75, // 0x4B
		MinPlayer = 76, // 0x4C
		MinLobbyLifetimeSeconds = 77, // 0x4D
		MaxLobbyLifetimeSeconds = 78, // 0x4E
		CurrentMaxUserLimit = 79, // 0x4F
		/// <summary>
		/// From 98 the values run without a gap up to 142.
		/// </summary>
		SelectedDriver = 98, // 0x62
		SelectedCars = 99, // 0x63
		NumberOfLaps = 100, // 0x64
		TrackIndex = 101, // 0x65
		ScheduledStart = 102, // 0x66
		State = 103, // 0x67
		CarList = 104, // 0x68
		HandlingModelList = 105, // 0x69
		HandlingModelMap = 106, // 0x6A
		HandlingModels = 107, // 0x6B
		AssignedHandlingModels = 108, // 0x6C
		StartTime = 109, // 0x6D
		EndTime = 110, // 0x6E
		UserResults = 111, // 0x6F
		RaceID = 112, // 0x70
		RaceFinishTimeoutMiliseconds = 113, // 0x71
		TimeToFinish = 114, // 0x72
		MatchmakingPool = 115, // 0x73
		TrackList = 116, // 0x74
		RacerCount = 117, // 0x75
		CarClass = 118, // 0x76
		MatchmakingMask = 119, // 0x77
		CupID = 120, // 0x78
		ServerInfo = 121, // 0x79
		RaceDBID = 122, // 0x7A
		CupRaceOrder = 123, // 0x7B
		FastestLapUserID = 124, // 0x7C
		TrackCornerInformation = 125, // 0x7D
		MovingTooSlowlySpeed = 126, // 0x7E
		TimeMSToRegisterMovingForwards = 127, // 0x7F
		TimeMSToRegisterNotMoving = 128, // 0x80
		TimeMSToRegisterMovingBackwards = 129, // 0x81
		LobbyTime = 130, // 0x82
		LoadingToRaceTimeout = 131, // 0x83
		AntiCheatInformation = 132, // 0x84
		LobbyStartOnReadyEnabled = 133, // 0x85
		RecordGhostDataForCheaters = 134, // 0x86
		MaxSpeedDifferenceForCollisions = 135, // 0x87
		SideswipeDetectionUpperBound = 136, // 0x88
		UseNewRaceTargets = 137, // 0x89
		UserID = 138, // 0x8A
		RaceTargetData = 139, // 0x8B
		GroupIdMap = 140, // 0x8C
		RaceLobbyGracePeriodTime = 141, // 0x8D
		RaceLobbyScheduledMinUserTime = 142, // 0x8E
	}
}
