/*
 * Declares an empty internal class with no members.
 */
namespace MF1ServerOperations.GameOperations
{
    using Master.Operations;

    class RaceLoaded
    {
    }
}
