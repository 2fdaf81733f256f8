namespace MicroF1.GameData
{
    /// <summary>
    /// Values rise by 10 from U (0) to A (30). F shares 0 with U, so ToString on 0 may give either
    /// name.
    /// </summary>
    public enum CPIClass : byte
    {
        A = 30, // 0x1E
        B = 20, // 0x14
        C = 10, // 0x0A
        U = 0, // 0x00
        F = U, // the name CPICalc uses
    }
}
