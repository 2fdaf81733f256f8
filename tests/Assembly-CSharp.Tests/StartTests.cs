using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void EmptySceneOpensTheCoreObjectsAndStartupLogicRuns()
    {
        using (Game game = new Game())
        {
            game.Frames(2);

            Assert.Equal(Scenes.CoreObjects, Application.loadedLevelName);
            Assert.Equal(900, Shader.globalMaximumLOD);
            Assert.Null(Object.FindObjectOfType(typeof(ApplicationStartupLogic)));
            Assert.NotNull(Object.FindObjectOfType(typeof(ConsoleScript)));
        }
    }
}

public class FlowTests
{
    [Fact]
    public void TheFlowBootsThroughItsStatesInOrderToTheMenu()
    {
        using (Game game = new Game())
        {
            game.Frames(150);
            Assert.DoesNotContain("HSM exit Root/Boot/TapToContinue", game.Output);
            game.ToMenu();

            string[] expected = { "enter Root/Boot/SetApplicationState", "enter Root/Boot/PauseTime", "enter Root/Boot/Splash",
                "exit Root/Boot/Splash", "enter Root/Boot/ShowLoading", "enter Root/Boot/UnloadUnusedAssets", "exit Root/Boot/TapToContinue",
                "exit Root/Boot/HideLoading", "exit Root/Boot/GooglePlayInfo", "enter Root/Boot/FrameSkip", "exit Root/Boot", "enter Root/FrontEnd/Menu" };
            int at = 0;
            foreach (string step in expected)
            {
                at = game.Output.IndexOf("HSM " + step, at);
                Assert.True(at >= 0, step);
            }
            Assert.Equal("FrontEnd", ApplicationEventsListener.CurrentSessionState);
            Assert.DoesNotContain("ASSERT", game.Output);
        }
    }
}
