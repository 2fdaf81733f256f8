/*
 * Five tutorial field identifiers, backed by int unlike the byte-backed sibling sets.
 */
namespace MicroF1.GameData.HashtableFields
{
    public enum TutorialFields : int
    {
        Context,
        ContextOrder,
        Data,
        FriendlyName,
        QuestID,
    }
}
