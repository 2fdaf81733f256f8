/*
 * Event with the SetRacerGridPosition code carrying a required position under codes 150 to 152 and
 * four orientation components under 153 to 156, in the X, Y, Z, W order the position-update events
 * use for rotation. It overrides neither hashtable method, so conversion is whatever GamePackageEx
 * provides.
 */
using Master.Operations;

namespace MF1ServerOperations
{
    public class SetRacerGridPositionEvent : GamePackageEx
    {
        public SetRacerGridPositionEvent()
            : base(GameEventCode.SetRacerGridPosition, true, true, true)
        {
        }

        [EventParameter(Code = 150, IsOptional = false)]
        public float PositionX { get; set; }
        [EventParameter(Code = 151, IsOptional = false)]
        public float PositionY { get; set; }
        [EventParameter(Code = 152, IsOptional = false)]
        public float PositionZ { get; set; }
        [EventParameter(Code = 153, IsOptional = false)]
        public float OrientationX { get; set; }
        [EventParameter(Code = 154, IsOptional = false)]
        public float OrientationY { get; set; }
        [EventParameter(Code = 155, IsOptional = false)]
        public float OrientationZ { get; set; }
        [EventParameter(Code = 156, IsOptional = false)]
        public float OrientationW { get; set; }
    }
}
