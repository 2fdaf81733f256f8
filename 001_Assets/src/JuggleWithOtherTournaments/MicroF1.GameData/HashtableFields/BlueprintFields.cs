/*
 * Single byte field identifier for blueprints, numbered 172 like ItemFields.UserData.
 */
namespace MicroF1.GameData.HashtableFields
{
    public enum BlueprintFields : byte
    {
        ComponentType = 172, // 0xAC
    }
}
