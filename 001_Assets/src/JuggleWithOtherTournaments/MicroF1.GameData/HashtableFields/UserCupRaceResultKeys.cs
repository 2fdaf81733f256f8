/*
 * Five byte keys for a user's cup race result, numbered 0 to 4.
 */
namespace MicroF1.GameData.HashtableFields
{
    public enum UserCupRaceResultKeys : byte
    {
        UserID,
        CupInstanceID,
        RaceOrder,
        FinishPosition,
        CompletionState,
    }
}
