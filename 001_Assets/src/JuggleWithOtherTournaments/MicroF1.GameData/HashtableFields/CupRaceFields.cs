/*
 * Six byte field identifiers for cup races, numbered 0 to 5.
 */
namespace MicroF1.GameData.HashtableFields
{
    public enum CupRaceFields : byte
    {
        CupRaceID,
        CupID,
        TrackID,
        NumLaps,
        RaceOrder,
        CupRaceName,
    }
}
