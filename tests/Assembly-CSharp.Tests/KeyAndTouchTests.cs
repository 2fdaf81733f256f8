using Master.Operations;
using UnityEngine;
using Xunit;

public class KeyAndTouchTests
{
    // the race (alpha_01) from its start to the first frames of racing, with the HUD shown
    private static void ToRacing(Game game)
    {
        RaceSessionTests.EnterRace();
        for (int frame = 0; !(Object.FindObjectOfType<GhostRaceLogic>() && GameSession.RaceState.State == ERaceStates.Racing); frame++)
        {
            Assert.True(frame < 900);
            game.Frames(1);
        }
        game.Frames(30);
    }

    [Fact]
    public void AOneFrameEscapeOpensThePauseMenu()
    {
        using (Game game = new Game(false))
        {
            ToRacing(game);
            Host.PressKey(KeyCode.Escape, 0f);
            game.Frames(5);

            Assert.Contains("HSM enter Race/RaceHUD/PauseTime", game.Output);
            Assert.Equal(0f, Time.timeScale);
        }
    }

    [Fact]
    public void AKeyHeldInThePausedGameComesUp()
    {
        using (Game game = new Game(false))
        {
            ToRacing(game);
            Assert.True(UICamera.Tap(GameObject.Find("PauseButton")));
            game.Frames(5);
            Assert.Equal(0f, Time.timeScale);

            // the back key comes up in the paused game (where the HUD takes it), not after the resume (which it would pause again)
            Host.PressKey(KeyCode.Escape, 0.5f);
            game.Frames(30);
            Assert.True(UICamera.Tap(GameObject.Find("ResumeButton")));
            game.Frames(60);
            Assert.Equal(1f, Time.timeScale);
        }
    }

    [Fact]
    public void AThumbDraggedUpOrDownTheScreenSteersTheCarLeftOrRight()
    {
        using (Game game = new Game(false))
        {
            ToRacing(game);
            CarPhysicsNew physics = GameSession.Users.LocalUser.CarPointer.GetComponent<CarPhysicsNew>();

            // the race camera looks down on the car from its right: up the screen is the car's left
            Host.Touch(new Touch { position = new Vector2(700f, 300f), phase = TouchPhase.Began });
            game.Frames(1);
            Host.Touch(new Touch { position = new Vector2(700f, 400f), phase = TouchPhase.Moved });
            game.Frames(10);
            Assert.True(physics.Steering < -1f);

            Host.Touch();
            game.Frames(1);
            Host.Touch(new Touch { position = new Vector2(700f, 300f), phase = TouchPhase.Began });
            game.Frames(1);
            Host.Touch(new Touch { position = new Vector2(700f, 150f), phase = TouchPhase.Moved });
            game.Frames(10);
            Assert.True(physics.Steering > 1f);
        }
    }
}
