

/*
 * Car rating built from a class and a value, reduced to one integer, either absolute or relative
 * to another class.
 */
namespace MicroF1.GameData
{
    public class CPI
    {
        public const byte c_licensedCPIOffset = 100;

        public CPI() { }

        public CPIClass Class { get; set; }
        public int Value { get; set; }

        public int Rating()
        {
            return ((byte)Class + Value);
        }

        public int Rating(CPIClass baseClass)
        {
            // Relative rating clamped to -9..9. For example, class byte 5, base 2 and value 8 give
            // 11, returned as 9.
            int rating = ((byte)Class - (byte)baseClass + Value);
            return rating > 9 ? 9 : (rating < -9 ? -9 : rating);
        }
    }
}
