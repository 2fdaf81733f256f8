/*
 * Three byte-backed quest states; None is 0 and the default.
 */
namespace MicroF1.GameData
{
    public enum QuestState : byte
    {
        None,
        Active,
        Completed,
    }
}
