/*
 * Five byte field identifiers for quest element tests, numbered 0 to 4.
 */
namespace MicroF1.GameData.HashtableFields
{
    public enum QuestElementTestFields : byte
    {
        QuestElementID,
        QuestElementTestID,
        OperandType,
        OperandValue,
        Test,
    }
}
