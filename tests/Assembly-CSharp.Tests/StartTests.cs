using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void EmptySceneOpensTheCoreObjectsAndStartupLogicRuns()
    {
        using (Game game = new Game())
        {
            game.Frames(3);

            Assert.Equal(Scenes.CoreObjects, Application.loadedLevelName);
            Assert.Equal(900, Shader.globalMaximumLOD);
            Assert.Null(Object.FindObjectOfType(typeof(ApplicationStartupLogic)));
            Assert.NotNull(Object.FindObjectOfType(typeof(ConsoleScript)));
        }
    }
}
