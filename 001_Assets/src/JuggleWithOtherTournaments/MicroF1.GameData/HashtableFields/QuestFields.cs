/*
 * Thirteen byte field identifiers for quests, numbered 0 to 12; inserting a member shifts every
 * later number.
 */
namespace MicroF1.GameData.HashtableFields
{
    public enum QuestFields : byte
    {
        DBID,
        StringID,
        QuestType,
        Colour,
        IconID,
        QuestState,
        TimeStarted,
        Triggers,
        Requirements,
        Viewed,
        Visible,
        Rewards,
        QuestCategoryID,
    }
}
