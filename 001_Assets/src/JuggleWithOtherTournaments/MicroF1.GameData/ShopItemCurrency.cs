/*
 * Two shop currencies: LordatecPoints is 0 (the default) and TeamCash is 1.
 */
namespace MicroF1.GameData
{
    public enum ShopItemCurrency
    {
        LordatecPoints,
        TeamCash
    }
}
