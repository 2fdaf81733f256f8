/*
 * Turns numbers into text using the current Localiser culture, so group and decimal separators
 * follow the selected language. A Format value selects a custom .NET numeric format string, and
 * the one-argument overload defaults to grouped whole numbers.
 */
using System;

public class NumberFormatter
{
  private const string c_simpleNumberNoDecimal = "0";
  private const string c_simpleNumberNoDecimalGrouped = "0,0";
  private const string c_decimalNumber1Place = "0.0";
  private const string c_decimalNumber1PlaceGrouped = "#,0.0";
  private const string c_decimalNumber2Place = "0.00";
  private const string c_decimalNumber2PlaceGrouped = "#,0.00";
  private const string c_decimalNumber3Place = "0.000";
  private const string c_decimalNumber3PlaceGrouped = "#,0.000";

  public NumberFormatter()
  {
  }

  public enum Format
  {
    SimpleNumberNoDecimal,
    SimpleNumberNoDecimalGrouped,
    DecimalNumber1Place,
    DecimalNumber1PlaceGrouped,
    DecimalNumber2Place,
    DecimalNumber2PlaceGrouped,
    DecimalNumber3Place,
    DecimalNumber3PlaceGrouped,
  }

  private static string GetNumberFormatString<T>(T number, NumberFormatter.Format format) where T : IFormattable
  {
    switch (format)
    {
      case NumberFormatter.Format.SimpleNumberNoDecimalGrouped:
        long value = Convert.ToInt64(number);
        // The grouped pattern "0,0" has two zero placeholders and would pad single digits (5 gives
        // "05"), so values from -9 to 9 use "0". Convert.ToInt64 means T must also support that
        // conversion for this case.
        return value < 10L && value > -10L ? c_simpleNumberNoDecimal : c_simpleNumberNoDecimalGrouped;
      case NumberFormatter.Format.DecimalNumber1Place:
        return c_decimalNumber1Place;
      case NumberFormatter.Format.DecimalNumber1PlaceGrouped:
        return c_decimalNumber1PlaceGrouped;
      case NumberFormatter.Format.DecimalNumber2Place:
        return c_decimalNumber2Place;
      case NumberFormatter.Format.DecimalNumber2PlaceGrouped:
        return c_decimalNumber2PlaceGrouped;
      case NumberFormatter.Format.DecimalNumber3Place:
        return c_decimalNumber3Place;
      case NumberFormatter.Format.DecimalNumber3PlaceGrouped:
        return c_decimalNumber3PlaceGrouped;
      default:
        // Covers SimpleNumberNoDecimal and any value outside the enum.
        return c_simpleNumberNoDecimal;
    }
  }

  public static string GetCultureFormattedNumber<T>(T number, NumberFormatter.Format format) where T : IFormattable
  {
    // For example, 1234.5 with DecimalNumber1PlaceGrouped gives "1,234.5" under en-GB and
    // "1.234,5" under de-DE.
    return number.ToString(NumberFormatter.GetNumberFormatString<T>(number, format), Localiser.Instance.CurrentCulture);
  }

  public static string GetCultureFormattedNumber<T>(T number) where T : IFormattable
  {
    return NumberFormatter.GetCultureFormattedNumber<T>(number, NumberFormatter.Format.SimpleNumberNoDecimalGrouped);
  }
}
