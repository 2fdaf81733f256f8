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
        Suspension
    }
}
