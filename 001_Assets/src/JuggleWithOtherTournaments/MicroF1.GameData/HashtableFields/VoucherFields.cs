/*
 * Two byte field identifiers for vouchers, numbered 172 and 173.
 */
namespace MicroF1.GameData.HashtableFields
{
    public enum VoucherFields : byte
    {
        VoucherTypeIndex = 172, // 0xAC
        VoucherValueIndex = 173, // 0xAD
    }
}
