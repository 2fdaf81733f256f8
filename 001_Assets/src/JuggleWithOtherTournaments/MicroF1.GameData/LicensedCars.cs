/*
 * Licensed car bit flags held in a short, with one distinct bit for each team.
 */
using System;

namespace MicroF1.GameData
{
    [Flags]
    public enum LicensedCars : short
    {
        None = 0,
        ForceIndia = 1,
        Mclaren = 2,
        Mercedes = 4,
        RedBull = 8,
        Renault = 16, // 0x0010
        Williams = 32, // 0x0020
        Ferrari = 64, // 0x0040
        HispaniaRacing = 128, // 0x0080
        Lotus = 256, // 0x0100
        Sauber = 512, // 0x0200
        ToroRoso = 1024, // 0x0400
        /// <summary>
        /// The highest bit is 2048, so all twelve teams together make 4095, which fits in a short.
        /// </summary>
        Virgin = 2048
    }
}
