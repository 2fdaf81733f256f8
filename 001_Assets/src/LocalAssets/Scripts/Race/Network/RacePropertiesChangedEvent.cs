/*
 * Event carrying an optional lap count and track number. The constructor sets both to -1, so -1 is
 * what either reads as until it is assigned.
 */
using Master.Operations;

namespace MF1ServerOperations
{
    public class RacePropertiesChangedEvent : GamePackageEx
    {
        public RacePropertiesChangedEvent()
            : base(GameEventCode.PropertiesUpdate, true, true, true)
        {
            NumberOfLaps = -1;
            TrackNumber = -1;
        }

        [EventParameter(Code = 150, IsOptional = true)]
        public int NumberOfLaps { get; set; }

        [EventParameter(Code = 151, IsOptional = true)]
        public int TrackNumber {get; set;}
    }
}
