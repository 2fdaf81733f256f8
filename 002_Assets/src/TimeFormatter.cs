/*
 * Builds time strings from localised format templates, and formats raw millisecond counts as race
 * and countdown clocks. Templates are fetched through Localiser.Instance by string ID. Their
 * letter placeholders are then rewritten to numbered ones before string.Format fills them with the
 * time span's parts. The clock helpers skip localisation and return fixed dashes for negative
 * input.
 */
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
    string mappedFormat = originalFormat;
    // Count is not a unit, so the loop rewrites {S}, {M}, {H}, {D} and {W} to {0} through {4}; for
    // example "{M}m {S}s" becomes "{1}m {0}s".
    for (int index = 0; index < (int) TimeFormatter.TimeFormatPositions.Count; ++index)
    {
      char positionLetter = ((TimeFormatter.TimeFormatPositions) index).ToString()[0];
      mappedFormat = mappedFormat.Replace("{" + positionLetter + "}", "{" + index + "}");
    }
    return mappedFormat;
  }

  private static string CalculateCorrectTimeSuffix(TimeSpan time)
  {
    string suffix = "S";
    // Picks the largest non-zero unit: 3 hours 5 minutes gives "H", 10 days gives "W", and a zero
    // span gives "S".
    if (time.Days >= 7)
      suffix = "W";
    else if (time.Days > 0)
      suffix = "D";
    else if (time.Hours > 0)
      suffix = "H";
    else if (time.Minutes > 0)
      suffix = "M";
    return suffix;
  }

  public static string GetMostAppropriateTimeString(string formatString, TimeSpan time)
  {
    // The suffix is appended to the string ID itself, so each unit is looked up as its own
    // localised template.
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
      // Days fold into the hour count, so 1 day 2:03:04 gives hours 26, minutes 3 and seconds 4.
      // Only {0} to {2} receive arguments here.
      formatString = string.Format(formatString, timeSpan.Seconds, timeSpan.Minutes, Math.Floor(timeSpan.TotalHours));
    }
    else
    {
      // Splits days into whole weeks and leftover days; 10 days gives 1 week and 3 days.
      int weeks = timeSpan.Days / 7;
      int days = timeSpan.Days - weeks * 7;
      formatString = string.Format(formatString, timeSpan.Seconds, timeSpan.Minutes, timeSpan.Hours, days, weeks);
    }
    return formatString;
  }

  public static string FormatRaceTime(float milliseconds)
  {
    if (milliseconds < 0f)
      return TimeFormatter.DefaultRaceTime;
    // The cast applies before the division, so this is integer division. For 83456.7 ms: minutes
    // is 1, seconds is 83 - 60 = 23 and thousandths is 456, giving "01:23.456".
    int minutes = (int) milliseconds / 60000;
    int seconds = (int) (milliseconds / 1000f) - minutes * 60;
    int thousandths = (int) (milliseconds % 1000f);
    return StringExtensions.GarbageFreeStringBuilder.Format<int, int, int>("{0:00}:{1:00}.{2:000}", minutes, seconds, thousandths);
  }

  public static string FormatCountdownTime(float milliseconds)
  {
    if (milliseconds < 0f)
      return TimeFormatter.DefaultCountdown;
    // For example, 5000 ms gives "00:05"; partial seconds are truncated, not rounded.
    int minutes = (int) milliseconds / 60000;
    int seconds = (int) (milliseconds / 1000f) - minutes * 60;
    return StringExtensions.GarbageFreeStringBuilder.Format<int, int>("{0:00}:{1:00}", minutes, seconds);
  }
}
