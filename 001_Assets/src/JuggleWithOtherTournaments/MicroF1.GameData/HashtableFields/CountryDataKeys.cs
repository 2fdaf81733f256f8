/*
 * Five byte keys for country data, numbered 0 to 4.
 */
namespace MicroF1.GameData.HashtableFields
{
    public enum CountryDataKeys : byte
    {
        CountryID,
        Name,
        ContinentID,
        FlagIconID,
        Ordering,
    }
}
