/*
 * Single byte field identifier for liveries, numbered 172.
 */
namespace MicroF1.GameData.HashtableFields
{
    public enum LiveryFields : byte
    {
        LiveryIndex = 172, // 0xAC
    }
}
