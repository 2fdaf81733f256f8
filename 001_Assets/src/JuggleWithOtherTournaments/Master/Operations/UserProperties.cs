namespace Master.Operations
{
	/// <summary>
	/// Byte-backed with explicit values. 39 and 43 to 45 have no member, so walk members with
	/// Enum.GetValues rather than a numeric loop.
	/// </summary>
	public enum UserProperties : byte
	{
        Username = 1,
        SSID = 2,
        State = 3,
        CarID = 4,
        LapsCompleted = 5,
        IsHost = 6,
        ColorSwatchID = 7,
        FastestLap = 8,
        TotalTime = 9,
        /// <summary>
        /// RaceStateDataN is 9 + N, so RaceStateData1 is 10 and RaceStateData10 is 19.
        /// </summary>
        RaceStateData1 = 10, // 0x0A
        RaceStateData2 = 11, // 0x0B
        RaceStateData3 = 12, // 0x0C
        RaceStateData4 = 13, // 0x0D
        RaceStateData5 = 14, // 0x0E
        RaceStateData6 = 15, // 0x0F
        RaceStateData7 = 16, // 0x10
        RaceStateData8 = 17, // 0x11
        RaceStateData9 = 18, // 0x12
        RaceStateData10 = 19, // 0x13
        AIClient = 20, // 0x14
        NumUsers = 21, // 0x15
        ActorNumber = 22, // 0x16
        GridStartPosition = 23, // 0x17
        ObjectivePosition = 24, // 0x18
        FinishPosition = 25, // 0x19
        LicensedTeamID = 26, // 0x1A
        LicensedDriverID = 27, // 0x1B
        HasFastestLap = 28, // 0x1C
        CupInformation = 29, // 0x1D
        CarConfig = 30, // 0x1E
        IsGhost = 31, // 0x1F
        UserRaceState = 32, // 0x20
        SelectedGhosts = 33, // 0x21
        NormalisedStartPosition = 34, // 0x22
        ScheduledStart = 35, // 0x23
        TeamName = 36, // 0x24
        NationalityID = 37, // 0x25
        CarCPI = 38, // 0x26
        TimeTrialResults = 40, // 0x28
        LicensedTeamMask = 41, // 0x29
        BeatenLicensedTeams = 42, // 0x2A
        RequestingReset = 46, // 0x2E
        InDRSZone = 47, // 0x2F
        CurrentSector = 48, // 0x30
        LastCompletedSectorTime = 49, // 0x31
        CheatingDescription = 50, // 0x32
        GoldBoost = 51, // 0x33
        TPBoost = 52, // 0x34
        PersonalBest = 53, // 0x35
        ForcedCarState = 54, // 0x36
        ForcedPosition = 55, // 0x37
    }
}
