/*
 * Ten byte-backed offer kinds numbered 0 to 9; BuyPoints is 0 and so is the default.
 */
namespace MicroF1.GameData
{
    public enum ConversionOfferType : byte
    {
        BuyPoints,
        BuySpecificItem,
        BuyLicensedTeam,
        BuyBoost,
        BuyLivery,
        BuyHelmetLivery,
        BuyColourSwatch,
        BuyGoldVoucher,
        BuyStaffVoucher,
        BuyLoadoutSlot,
    }
}
