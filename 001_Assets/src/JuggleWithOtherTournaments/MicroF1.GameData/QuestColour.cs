/*
 * Seven byte-backed quest colours, numbered 0 to 6 in declared order.
 */
namespace MicroF1.GameData
{
    public enum QuestColour : byte
    {
        Blue,
        Red,
        Green,
        Purple,
        Black,
        Gold,
        Silver,
    }
}
