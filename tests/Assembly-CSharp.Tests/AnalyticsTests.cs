using System.Linq;
using UnityEngine;
using Xunit;

public class AnalyticsTests
{
    [Fact]
    public void AppStartReachesFlurryAsTheSerializersJsonAndReadsBack()
    {
        FlurryPlugin.LoggedEvents.Clear();
        using (Game game = new Game())
        {
            game.Frames(3);

            string json = FlurryPlugin.LoggedEvents.Last(e => e.Key == "AppStartEvent").Value;
            AppStartEvent read = new Generated.GeneratedSerializer().Deserialize<AppStartEvent>(json);
            Assert.Equal(ApplicationEventsListener.CurrentSessionID, read.SubID);
            Assert.Null(read.EnterSH);
            Assert.False(string.IsNullOrEmpty(read.Timestamp));
        }
    }

    [Fact]
    public void AnEventWithoutSerializerIsReportedAndNotSent()
    {
        FlurryPlugin.LoggedEvents.Clear();
        using (Game game = new Game())
        {
            game.Frames(3);
            FlurryPlugin.LoggedEvents.Clear();

            AnalyticsManager.LogEvent(new Game_UserSynced());

            Assert.Empty(FlurryPlugin.LoggedEvents);
            Assert.Contains("Can't find serializer for type Game_UserSynced", game.Output);
        }
    }

    [Fact]
    public void LeavingTheAppLogsAnAppPauseEvent()
    {
        FlurryPlugin.LoggedEvents.Clear();
        using (Game game = new Game())
        {
            game.Frames(3);

            Host.ApplicationPause(true);

            string json = FlurryPlugin.LoggedEvents.Last(e => e.Key == "AppPauseEvent").Value;
            Assert.Equal("True", new Generated.GeneratedSerializer().Deserialize<AppPauseEvent>(json).Paused);
        }
    }
}
