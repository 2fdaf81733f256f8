/*
 * Byte-backed tracker kinds; Built, at 0, is the only member.
 */
namespace MicroF1.GameData
{
    public enum ItemTrackerType : byte
    {
        Built,
    }
}
