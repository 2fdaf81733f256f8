namespace MicroF1.GameData
{
    /// <summary>
    /// The range of values that an item effect takes.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class EnumValueMinMaxAttribute : System.Attribute
    {
        public EnumValueMinMaxAttribute(int min, int max)
        {
            Min = min;
            Max = max;
        }

        public int Min { get; private set; }
        public int Max { get; private set; }
    }
}
