/*
 * Three byte field identifiers for quest categories, numbered 0 to 2.
 */
namespace MicroF1.GameData.HashtableFields
{
    public enum QuestCategoryFields : byte
    {
        DBID,
        CategoryName,
        Colour,
    }
}
