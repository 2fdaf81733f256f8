namespace MicroF1.GameData.HashtableFields
{
    /// <summary>
    /// Seven byte keys from 172 to 178, and CupRewards is 178.
    /// </summary>
    public enum CupFields : byte
    {
        CupID = 172, // 0xAC
        CupName = 173, // 0xAD
        IsLicensed = 174, // 0xAE
        RequiredCPI = 175, // 0xAF
        Icon = 176, // 0xB0
        CupRaces = 177, // 0xB1
        CupRewards = 178, // 0xB2
    }
}
