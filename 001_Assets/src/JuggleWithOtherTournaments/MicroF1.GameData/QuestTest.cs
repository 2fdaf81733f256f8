/*
 * Seven short-backed comparison tests, numbered 0 to 6 in declared order.
 */
namespace MicroF1.GameData
{
    public enum QuestTest : short
    {
        GreaterEqual,
        LessEqual,
        ItemOwned,
        ItemUnlocked,
        QuestCompleted,
        Equal,
        Achieved,
    }
}
