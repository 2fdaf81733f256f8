/*
 * Thirteen byte-backed item kinds, numbered 0 to 12 in declared order.
 */
namespace MicroF1.GameData
{
    public enum ItemType : byte
    {
        Generic,
        Blueprint,
        Component,
        Building,
        Boost,
        Talent,
        Cup,
        ColourSwatch,
        Livery,
        HelmetLivery,
        Voucher,
        LicensedTeam,
        LoadoutSlotItem
    }
}
