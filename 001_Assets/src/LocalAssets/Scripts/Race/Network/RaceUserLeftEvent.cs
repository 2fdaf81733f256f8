/*
 * Event with the UserLeft code and no parameters of its own.
 */
using Master.Operations;

namespace MF1ServerOperations
{
    public class RaceUserLeftEvent : GamePackageEx
    {
        public RaceUserLeftEvent()
            : base(GameEventCode.UserLeft, true, true, true)
        {
        }
    }
}
