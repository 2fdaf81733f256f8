/*
 * Nine byte field identifiers for conversion offers, numbered 0 to 8 in declared order; inserting
 * one shifts the later numbers.
 */
namespace MicroF1.GameData.HashtableFields
{
    public enum ConversionOfferFields : byte
    {
        ConversionOfferID,
        ConversionLinkType,
        ConversionOfferType,
        StringID,
        DateStart,
        DateEnd,
        ItemID,
        Rewards,
        RequiredCount,
    }
}
