/*
 * Four byte-backed building categories, numbered 0 to 3 in declared order.
 */
namespace MicroF1.GameData
{
    public enum BuildingType : byte
    {
        Commercial,
        Research,
        Production,
        RaceCrew
    }
}
