using System;

namespace MF1ServerOperations.Shared.Utilities
{
    /// <summary>
    /// Packs a float into the 16 bits of an IEEE half float (kept in a short for the wire) and back.
    /// </summary>
    public static class Half
    {
        public static short SingleToHalf(float value)
        {
            return BitConverter.HalfToInt16Bits((System.Half)value);
        }

        public static float HalfToSingle(short value)
        {
            return (float)BitConverter.Int16BitsToHalf(value);
        }
    }
}
