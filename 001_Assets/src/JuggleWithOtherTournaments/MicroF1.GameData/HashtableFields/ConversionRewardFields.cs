/*
 * Five byte field identifiers for conversion rewards, numbered 0 to 4.
 */
namespace MicroF1.GameData.HashtableFields
{
    public enum ConversionRewardFields : byte
    {
        ConversionOfferID,
        ConversionOfferRewardID,
        ConversionRewardType,
        RewardValue,
        ItemID,
    }
}
