using Xunit;

public class DebugUtilsTests
{
    [Fact]
    public void ReportLevelFiltersWhatReachesTheLog()
    {
        using (Game game = new Game())
        {
            game.Frames(2);
            DebugUtils.IsBufferLogEnabled = true;
            try
            {
                DebugUtils.Level = DebugUtils.ReportLevel.Error;
                DebugUtils.LogWarn("warn {0}", 1);
                DebugUtils.LogError("error {0}", 1);
                DebugUtils.Level = DebugUtils.ReportLevel.ErrorWarning;
                DebugUtils.LogDebug("debug {0}", 2);
                DebugUtils.LogWarn("warn {0}", 2);
                DebugUtils.DebugLogOverride = true;
                DebugUtils.LogDebug("debug {0}", 3);
            }
            finally
            {
                DebugUtils.DebugLogOverride = false;
                DebugUtils.IsBufferLogEnabled = false;
            }

            string log = new DebugUtils().BufferLog;
            Assert.DoesNotContain("warn 1", log);
            Assert.Contains("error 1", log);
            Assert.DoesNotContain("debug 2", log);
            Assert.Contains("warn 2", log);
            Assert.Contains("debug 3", log);
            Assert.Contains("error 1", game.Output);
        }
    }

    [Fact]
    public void FailedAssertIsReportedAndShownAndDoesNotThrow()
    {
        using (Game game = new Game())
        {
            game.Frames(2);
            DebugUtils.Assert(true, "holds");
            DebugUtils.FatalAssert(1 > 2, "one is {0}", "small");

            Assert.DoesNotContain("holds", game.Output);
            Assert.Contains("ASSERT FIRED: \"one is small\"; Fatal = True", game.Output);
            Assert.Contains("[Assert]", game.Output);
        }
    }
}
