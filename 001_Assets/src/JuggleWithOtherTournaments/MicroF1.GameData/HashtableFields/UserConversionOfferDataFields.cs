/*
 * Three byte field identifiers for user conversion offer data, numbered 0 to 2.
 */
namespace MicroF1.GameData.HashtableFields
{
    public enum UserConversionOfferDataFields : byte
    {
        ConversionOfferID,
        Viewed,
        DateReceived,
    }
}
