/*
 * Five byte-backed voucher kinds, numbered 0 to 4 in declared order.
 */
namespace MicroF1.GameData
{
    public enum VoucherType : byte
    {
        GoldVoucher,
        StaffVoucher,
        DevelopmentPoints,
        TimeVoucher,
        ItemVoucher
    }
}
