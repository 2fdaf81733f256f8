/*
 * Eleven byte field identifiers for quest elements, numbered 0 to 10 in declared order; inserting
 * a member shifts every later number.
 */
namespace MicroF1.GameData.HashtableFields
{
    public enum QuestElementFields : byte
    {
        QuestID,
        DescriptionID,
        DescriptionParam1,
        DescriptionParam2,
        ElementCount,
        FromQuestStarted,
        IconID,
        QuestElementID,
        ElementType,
        ElementTests,
        CountCompleted,
    }
}
