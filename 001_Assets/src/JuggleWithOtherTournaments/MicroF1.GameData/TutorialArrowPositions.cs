/*
 * Eight arrow positions numbered 0 to 7 in declared order, two for each corner.
 */
namespace MicroF1.GameData
{
    public enum TutorialArrowPositions
    {
        TopLeftLeft,
        TopLeftUp,
        TopRightRight,
        TopRightUp,
        BottomLeftLeft,
        BottomLeftDown,
        BottomRightRight,
        BottomRightDown,
    }
}
