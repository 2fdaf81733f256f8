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
        long num = Convert.ToInt64(number);
        bool flag = num < 10L && num > -10L;
        return flag ? "0" : "0,0";
      case NumberFormatter.Format.DecimalNumber1Place:
        return "0.0";
      case NumberFormatter.Format.DecimalNumber1PlaceGrouped:
        return "#,0.0";
      case NumberFormatter.Format.DecimalNumber2Place:
        return "0.00";
      case NumberFormatter.Format.DecimalNumber2PlaceGrouped:
        return "#,0.00";
      case NumberFormatter.Format.DecimalNumber3Place:
        return "0.000";
      case NumberFormatter.Format.DecimalNumber3PlaceGrouped:
        return "#,0.000";
      default:
        return "0";
    }
  }

  public static string GetCultureFormattedNumber<T>(T number, NumberFormatter.Format format) where T : IFormattable
  {
    return number.ToString(NumberFormatter.GetNumberFormatString<T>(number, format), Localiser.Instance.CurrentCulture);
  }

  public static string GetCultureFormattedNumber<T>(T number) where T : IFormattable
  {
    return NumberFormatter.GetCultureFormattedNumber<T>(number, NumberFormatter.Format.SimpleNumberNoDecimalGrouped);
  }
}
