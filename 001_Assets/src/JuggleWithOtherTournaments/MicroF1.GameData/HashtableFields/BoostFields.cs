/*
 * Single byte field identifier for boosts, numbered 174 rather than 172.
 */
namespace MicroF1.GameData.HashtableFields
{
    public enum BoostFields : byte
    {
        TimeSpan = 174, // 0xAE
    }
}
