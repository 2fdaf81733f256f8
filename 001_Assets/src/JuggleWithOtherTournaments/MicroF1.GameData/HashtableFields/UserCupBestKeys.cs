/*
 * Four byte keys for a user's best cup result, numbered 0 to 3.
 */
namespace MicroF1.GameData.HashtableFields
{
    public enum UserCupBestKeys : byte
    {
        CupID,
        CupRank,
        UserID,
        LastCupInstanceID,
    }
}
