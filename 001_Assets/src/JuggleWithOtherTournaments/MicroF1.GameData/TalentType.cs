/*
 * The first four match BuildingType's names and values 0 to 3; None is 4.
 */
namespace MicroF1.GameData
{
    public enum TalentType : byte
    {
        Commercial,
        Research,
        Production,
        RaceCrew,
        None
    }
}
