/*
 * Single byte field identifier for voucher user data, numbered 0.
 */
namespace MicroF1.GameData.HashtableFields
{
    public enum VoucherUserDataFields : byte
    {
        ItemsToClaim,
    }
}
