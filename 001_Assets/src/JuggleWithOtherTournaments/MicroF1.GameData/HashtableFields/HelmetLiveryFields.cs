/*
 * Single byte field identifier for helmet liveries, numbered 172.
 */
namespace MicroF1.GameData.HashtableFields
{
    public enum HelmetLiveryFields : byte
    {
        HelmetLiveryIndex = 172, // 0xAC
    }
}
