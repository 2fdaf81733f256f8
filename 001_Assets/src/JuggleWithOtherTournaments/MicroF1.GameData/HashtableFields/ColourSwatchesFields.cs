namespace MicroF1.GameData.HashtableFields
{
    /// <summary>
    /// Six consecutive byte keys from 172 to 177. Colour1 to Colour4 are 174 to 177.
    /// </summary>
    public enum ColourSwatchesFields : byte
    {
        ColourSwatchID = 172, // 0xAC
        Name = 173, // 0xAD
        Colour1 = 174, // 0xAE
        Colour2 = 175, // 0xAF
        Colour3 = 176, // 0xB0
        Colour4 = 177, // 0xB1
    }
}
