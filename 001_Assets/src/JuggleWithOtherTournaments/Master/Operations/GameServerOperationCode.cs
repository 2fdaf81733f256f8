namespace Master.Operations
{
    /// <summary>
    /// Byte-backed with explicit codes 10 to 14, so reordering members leaves each code unchanged.
    /// </summary>
    public enum GameServerOperationCode : byte
    {
        CreateGame = 10, // 0x0A
        PropertiesUpdate = 11, // 0x0B
        UserJoinInfo = 12, // 0x0C
        RemoveGameState = 13, // 0x0D
        InitStaticRaceData = 14, // 0x0E
    }
}
