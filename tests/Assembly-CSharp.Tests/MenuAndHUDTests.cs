using System.Linq;
using Master.Operations;
using UnityEngine;
using Xunit;

public class MenuAndHUDTests
{
    private static string Label(Component root, string path)
    {
        return root.transform.Find(path).GetComponent<UILabel>().text;
    }

    private static void Tap(Game game, string name)
    {
        Assert.True(UICamera.Tap(GameObject.Find(name)));
        game.Frames(3);
    }

    [Fact]
    public void ALockedChallengeOpensTheMiniShopAndTheFreeTutorialIsSetAndRaced()
    {
        using (Game game = new Game())
        {
            game.ToMenu();
            game.Frames(30);
            Tap(game, "ChallengeTab");
            ChallengePanel locked = UnityEngine.Object.FindObjectsOfType<ChallengePanel>().First(p => p.IsLocked);
            Tap(game, locked.name);

            Assert.Contains("HSM enter Root/FrontEnd/Menu/MiniShopPopup", game.Output);
            Assert.Same(locked.AttachedChallenge.PlayerTeam, MiniShopPopup.Team);
            game.Frames(3);
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<F1ProductPanel>(), p => p.Product is F1ChallengeProduct pack && pack.Team == MiniShopPopup.Team);
            Assert.DoesNotContain("HSM enter Root/Race", game.Output);
            Tap(game, "MiniShopExitButton");
            Tap(game, "000 Tutorial");
            game.Frames(60);

            Assert.Equal(Challenge.ChallengeMode.Tutorial, ChallengeContext.CurrentChallenge.Mode);
            Assert.True(ChallengeContext.CurrentChallenge.HasBeenPlayed);
            Assert.Contains("HSM enter Root/Race/BeginChallengeRace", game.Output);
        }
    }

    [Fact]
    public void TheHUDShowsThePositionBehindTheGhostAndCountsLapsAndTheResultScreenShowsTheRunsStars()
    {
        using (Game game = new Game(false))
        {
            Challenge gp = UnityEngine.Object.Instantiate(RaceSessionTests.Alpha01());
            gp.Mode = Challenge.ChallengeMode.GP;
            gp.LapCount = 2;
            gp.Goals.ForEach(g => g.GoalTarget = g.NameID == "id_bronze" ? 2 : g.NameID == "id_silver" ? 1 : 0); // gold out of reach
            RaceSessionTests.EnterRace();
            ChallengeContext.CurrentChallenge = gp;
            for (int frame = 0; !(UnityEngine.Object.FindObjectOfType<GhostRaceLogic>() && GameSession.RaceState.State == ERaceStates.Racing) && frame < 900; frame++)
            {
                game.Frames(1);
            }

            RaceHUD hud = UnityEngine.Object.FindObjectOfType<RaceHUD>();
            Assert.Equal(ERaceStates.Racing, GameSession.RaceState.State);
            Assert.Equal("2/2", Label(hud, "HUD/Progress/Progress"));
            Assert.Equal("1/2", Label(hud, "HUD/Lap"));
            Host.PressKey(KeyCode.W, 100f);
            bool lapTwo = false;
            for (int frame = 0; !UnityEngine.Object.FindObjectOfType<ResultScreen>() && frame < 3000; frame++)
            {
                game.Frames(1);
                lapTwo |= hud && Label(hud, "HUD/Lap") == "2/2";
            }
            Assert.True(lapTwo);
            game.Frames(150);

            ResultScreen result = UnityEngine.Object.FindObjectOfType<ResultScreen>();
            Assert.Equal(2, RaceContext.StarsThisRun);
            Assert.Equal(2, result.GetComponentsInChildren<UISprite>().Count(s => s.spriteName == "ResultStar" && s.enabled));
            Assert.Equal("1st", Label(result, "Panel/Result"));
            Tap(game, "ResultMenuButton");
            game.Frames(60);
            Assert.Contains("HSM exit Race/TrackUnloader", game.Output);
        }
    }

    [Fact]
    public void TheOptionsTogglesFlipAndKeepTheProfilesSettings()
    {
        using (Game game = new Game())
        {
            game.ToMenu();
            bool gyro = UserProfile.IsGyroOn;
            Tap(game, "SettingsButton");
            Tap(game, "GyroButton");

            Assert.Equal(!gyro, UserProfile.IsGyroOn);
            Assert.Equal(gyro ? 0 : 1, PlayerPrefs.GetInt("Profile_Prefs_GyroOn", -1));
            Assert.Equal(gyro, GameObject.Find("GyroButton").transform.Find("Off").GetComponent<UISprite>().enabled);
            Tap(game, "OptionsExitButton");
            game.Frames(60); // the options screen springs off
            Tap(game, "SettingsButton");
            game.Frames(3); // a new options screen: its Start sets the toggles from the profile
            Assert.Equal(gyro, GameObject.Find("GyroButton").transform.Find("Off").GetComponent<UISprite>().enabled);
            Tap(game, "GyroButton");
            Assert.Equal(gyro, UserProfile.IsGyroOn);
        }
    }
}
