/*
 * Event with the SetRaceStartTime code carrying one required integer, RaceStartTime, under
 * parameter code 150.
 */
using Master.Operations;

namespace MF1ServerOperations
{
    public class RaceSetStartTimeEvent : GamePackageEx
    {
        public RaceSetStartTimeEvent()
            : base(GameEventCode.SetRaceStartTime, true, true, true)
        {
        }

        [EventParameter(Code = 150, IsOptional = false)]
        public int RaceStartTime { get; set; }
    }
}
