/*
 * Single byte field identifier for licensed team items, numbered 172.
 */
namespace MicroF1.GameData.HashtableFields
{
    public enum LicensedTeamItemFields : byte
    {
        LicensedTeamID = 172, // 0xAC
    }
}
