namespace Master.Operations.Management
{
    /// <summary>
    /// Byte-backed, so every code must stay within 0 to 255.
    /// </summary>
    public enum ParameterCode : byte
    {
        Data = 11, // 0x0B
        GameProperties = 15, // 0x0F
        CallGUID = 16, // 0x10
        OAuthToken = 17, // 0x11
        Username = 18, // 0x12
        Password = 19, // 0x13
        SSID = 20, // 0x14
        RaceStateType = 21, // 0x15
        /// <summary>
        /// Data1 to Data20 run from 100 to 119, so DataN is 99 + N. For example, Data7 is 106.
        /// </summary>
        Data1 = 100, // 0x64
        Data2 = 101, // 0x65
        Data3 = 102, // 0x66
        Data4 = 103, // 0x67
        Data5 = 104, // 0x68
        Data6 = 105, // 0x69
        Data7 = 106, // 0x6A
        Data8 = 107, // 0x6B
        Data9 = 108, // 0x6C
        Data10 = 109, // 0x6D
        Data11 = 110, // 0x6E
        Data12 = 111, // 0x6F
        Data13 = 112, // 0x70
        Data14 = 113, // 0x71
        Data15 = 114, // 0x72
        Data16 = 115, // 0x73
        Data17 = 116, // 0x74
        Data18 = 117, // 0x75
        Data19 = 118, // 0x76
        Data20 = 119, // 0x77
        /// <summary>
        /// From here members are declared in falling order, 230 down to 220. Declaration order has
        /// no effect on the values.
        /// </summary>
        Address = 230, // 0xE6
        PeerCount = 229, // 0xE5
        GameCount = 228, // 0xE4
        MasterPeerCount = 227, // 0xE3
        GameId = 226, // 0xE2
        UserId = 225, // 0xE1
        ApplicationId = 224, // 0xE0
        Position = 223, // 0xDF
        GameList = 222, // 0xDE
        Secret = 221, // 0xDD
        AppVersion = 220, // 0xDC
    }
}
