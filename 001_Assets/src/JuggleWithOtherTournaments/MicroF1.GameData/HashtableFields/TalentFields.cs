/*
 * Single byte field identifier for talents, numbered 172.
 */
namespace MicroF1.GameData.HashtableFields
{
    public enum TalentFields : byte
    {
        TalentType = 172, // 0xAC
    }
}
