/*
 * Two byte-backed user cup states: InProgress is 0 and Completed is 1.
 */
namespace MicroF1.GameData
{
    public enum UserCupInstanceState : byte
    {
        InProgress,
        Completed,
    }
}
