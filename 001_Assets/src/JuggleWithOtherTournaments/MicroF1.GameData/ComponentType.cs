/*
 * Byte-backed car component kinds, plus alias names that share their values.
 */
namespace MicroF1.GameData
{
    public enum ComponentType : byte
    {
        FrontWing,
        RearWing,
        Engine,
        Brakes,
        Fuselage,
        AirIntake,
        GearBox,
        KERS,
        Suspension,

        // the names CPICalc uses
        EngineFront = Engine,
        WingFront = FrontWing,
        WingRear = RearWing,
        Gearbox = GearBox,
        SuspensionFront = Suspension,
        /// <summary>
        /// Numbering continues from SuspensionFront (8), so SuspensionRear is 9, Electronics 10 and
        /// Tyres 11.
        /// </summary>
        SuspensionRear,
        Electronics,
        Tyres
    }
}
