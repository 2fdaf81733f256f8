using System;

public class TimeFormatter
{
  public static string DefaultRaceTime = "--:--.---";
  public static string DefaultCountdown = "--:--";
  private const string c_hoursMinutesSeconds = "id_time_hh_mm_ss";

  public TimeFormatter()
  {
  }

  public enum TimeFormatPositions
  {
    Seconds,
    Minutes,
    Hours,
    Days,
    Weeks,
    Count,
  }

  private static string MapFormattingPositions(string originalFormat)
  {
    string str = originalFormat;
    for (int index = 0; index < 5; ++index)
    {
      char ch = ((TimeFormatter.TimeFormatPositions) index).ToString()[0];
      str = str.Replace("{" + ch + "}", "{" + index + "}");
    }
    return str;
  }

  private static string CalculateCorrectTimeSuffix(TimeSpan time)
  {
    string str = "S";
    if (time.Days >= 7)
      str = "W";
    else if (time.Days > 0)
      str = "D";
    else if (time.Hours > 0)
      str = "H";
    else if (time.Minutes > 0)
      str = "M";
    return str;
  }

  public static string GetMostAppropriateTimeString(string formatString, TimeSpan time)
  {
    return TimeFormatter.GetTimeString(formatString + TimeFormatter.CalculateCorrectTimeSuffix(time), time, false);
  }

  public static string GetHoursMinutesSeconds(TimeSpan timeSpan)
  {
    return TimeFormatter.GetTimeString(TimeFormatter.c_hoursMinutesSeconds, timeSpan, true);
  }

  public static string GetTimeString(string formatString, TimeSpan timeSpan, bool totalHours)
  {
    formatString = Localiser.Instance.GetString(formatString);
    formatString = TimeFormatter.MapFormattingPositions(formatString);
    if (totalHours)
    {
      formatString = string.Format(formatString, timeSpan.Seconds, timeSpan.Minutes, Math.Floor(timeSpan.TotalHours));
    }
    else
    {
      int num1 = timeSpan.Days / 7;
      int num2 = timeSpan.Days - num1 * 7;
      formatString = string.Format(formatString, timeSpan.Seconds, timeSpan.Minutes, timeSpan.Hours, num2, num1);
    }
    return formatString;
  }

  public static string FormatRaceTime(float milliseconds)
  {
    if (milliseconds < 0f)
      return TimeFormatter.DefaultRaceTime;
    int num1 = (int) milliseconds / 60000;
    int num2 = (int) (milliseconds / 1000f) - num1 * 60;
    int num3 = (int) (milliseconds % 1000f);
    return StringExtensions.GarbageFreeStringBuilder.Format<int, int, int>("{0:00}:{1:00}.{2:000}", num1, num2, num3);
  }

  public static string FormatCountdownTime(float milliseconds)
  {
    if (milliseconds < 0f)
      return TimeFormatter.DefaultCountdown;
    int num1 = (int) milliseconds / 60000;
    int num2 = (int) (milliseconds / 1000f) - num1 * 60;
    return StringExtensions.GarbageFreeStringBuilder.Format<int, int>("{0:00}:{1:00}", num1, num2);
  }
}
