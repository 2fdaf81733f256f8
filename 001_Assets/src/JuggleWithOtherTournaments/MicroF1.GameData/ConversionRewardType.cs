/*
 * Four byte-backed reward kinds, numbered 0 to 3 in declared order.
 */
namespace MicroF1.GameData
{
    public enum ConversionRewardType : byte
    {
        Item,
        Gold,
        DevelopmentPoints,
        TeamPoints,
    }
}
