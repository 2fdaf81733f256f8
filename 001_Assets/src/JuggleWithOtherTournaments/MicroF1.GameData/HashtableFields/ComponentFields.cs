/*
 * Four byte field identifiers for components, numbered 172 to 175 in a row.
 */
namespace MicroF1.GameData.HashtableFields
{
    public enum ComponentFields : byte
    {
        ComponentType = 172, // 0xAC
        Value1 = 173, // 0xAD
        Value2 = 174, // 0xAE
        VisualModelName = 175, // 0xAF
    }
}
