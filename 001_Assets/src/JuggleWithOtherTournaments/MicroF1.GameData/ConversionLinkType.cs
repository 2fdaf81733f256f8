/*
 * Byte-backed link kinds; None is 0 and so is the default value.
 */
namespace MicroF1.GameData
{
    public enum ConversionLinkType : byte
    {
        None,
        GetPoints,
        BuyItNowItem,
        FullShop,
        MiniShop,
    }
}
