using UnityEngine;
using Xunit;

public class LocalisationTests
{
    public LocalisationTests()
    {
        Localiser.Instance.SetLanguage(SystemLanguage.English);
        Localiser.Instance.LoadLanguageStringTable("Game");
    }

    [Fact]
    public void GetStringReadsTheTableFormatsArgsAndMarksMissingIds()
    {
        Assert.Equal("Grand Prix", Localiser.Instance.GetString("id_grand_prix"));
        Assert.Equal("12 more stars needed", Localiser.Instance.GetString("id_stars_required", 12));
        Assert.Equal("id_{missing}", Localiser.Instance.GetString("id_{missing}", 12));
        Localiser.Instance.DisplayInvalidHashes = true;
        try
        {
            Assert.Equal("###", Localiser.Instance.GetString("id_missing"));
        }
        finally
        {
            Localiser.Instance.DisplayInvalidHashes = false;
        }
    }

    [Fact]
    public void RaceTimesAreMinutesSecondsAndMilliseconds()
    {
        Assert.Equal("01:23.456", TimeFormatter.FormatRaceTime(83456));
        Assert.Equal("--:--.---", TimeFormatter.FormatRaceTime(-1));
    }

    [Fact]
    public void NumbersFollowTheLanguagesCulture()
    {
        Assert.Equal("1,234.5", NumberFormatter.GetCultureFormattedNumber(1234.5, NumberFormatter.Format.DecimalNumber1PlaceGrouped));
        Assert.Equal("7", NumberFormatter.GetCultureFormattedNumber(7));
        Localiser.Instance.SetLanguage(SystemLanguage.German);
        try
        {
            Assert.Equal("1.234,5", NumberFormatter.GetCultureFormattedNumber(1234.5, NumberFormatter.Format.DecimalNumber1PlaceGrouped));
        }
        finally
        {
            Localiser.Instance.SetLanguage(SystemLanguage.English);
        }
    }
}
