public static class StringExtensions
{
    /// <summary>
    /// Formats a few values into a string (the result of string.Format).
    /// </summary>
    public static class GarbageFreeStringBuilder
    {
        public static string Format<T1, T2>(string format, T1 arg0, T2 arg1)
        {
            return string.Format(format, arg0, arg1);
        }

        public static string Format<T1, T2, T3>(string format, T1 arg0, T2 arg1, T3 arg2)
        {
            return string.Format(format, arg0, arg1, arg2);
        }
    }
}
