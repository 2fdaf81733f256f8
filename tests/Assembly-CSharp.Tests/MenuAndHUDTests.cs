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
            ChallengeTests.FreshList(); // a new player's stars (the loaded challenges keep other tests' stars)
            game.ToMenu();
            game.Frames(30);
            Tap(game, "ChallengeTab");
            ChallengePanel locked = UnityEngine.Object.FindObjectsOfType<ChallengePanel>().First(p => p.IsLocked);
            Tap(game, locked.name);

            Assert.Contains("HSM enter Root/FrontEnd/Menu/MiniShopPopup", game.Output);
            Assert.Same(locked.AttachedChallenge.PlayerTeam, MiniShopPopup.Team);
            game.Frames(30);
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
            Tap(game, "DismissButton"); // the collection unlock dialog over the result screen
            game.Frames(30);
            Tap(game, "Quit");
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

    [Fact]
    public void TheStoresCloseReturnsTheMenuToTheCarView()
    {
        using (Game game = new Game())
        {
            game.ToMenu();
            game.Frames(30);
            SpringUIShowHide topBar = GameObject.Find("TopBar").GetComponent<SpringUIShowHide>();
            Tap(game, "ShopButton");
            game.Frames(30);
            Assert.Equal(SpringUIShowHide.SpringState.Hidden, topBar.State);
            Tap(game, "StoreExitButton");
            game.Frames(90);

            Assert.Equal("State_CarView", UnityEngine.Object.FindObjectOfType<MainMenuVisibilityController>().CurrentState.GetType().Name);
            Assert.Equal(SpringUIShowHide.SpringState.Shown, topBar.State);
        }
    }

    [Fact]
    public void TheBackKeysQuitAlertInTheMenuStaysOnCancelAndQuitsOnOk()
    {
        using (Game game = new Game())
        {
            game.ToMenu();
            Host.PressKey(KeyCode.Escape, 0f);
            game.Frames(3);
            Assert.True(EtceteraAndroid.TapAlertButton("Cancel")); // Player's "click Cancel"
            game.Frames(3);
            Assert.False(Host.QuitRequested);

            Host.PressKey(KeyCode.Escape, 0f); // asked again
            game.Frames(3);
            Assert.True(EtceteraAndroid.TapAlertButton("Ok"));
            Assert.True(Host.QuitRequested);
        }
    }

    [Fact]
    public void TheCameraButtonWritesASnapshotAndTheMenuComesBack()
    {
        using (Game game = new Game())
        {
            game.ToMenu();
            game.Frames(30);
            Tap(game, "CameraButton");
            game.Frames(60);

            Assert.Single(System.IO.Directory.GetFiles(Application.persistentDataPath, "*.PNG"));
            Tap(game, "CloseButton");
            Assert.Equal("State_CarView", UnityEngine.Object.FindObjectOfType<MainMenuVisibilityController>().CurrentState.GetType().Name);
        }
    }

    [Fact]
    public void APaidMiniShopPurchaseUnlocksTheTappedChallengeOnceTheShopCloses()
    {
        using (Game game = new Game(false))
        {
            UserProfile.IsTutorialComplete = true;
            Host.LoadScene(Scenes.First, false);
            ChallengeTests.FreshList();
            game.ToMenu();
            game.Frames(90);
            Tap(game, "ChallengeTab");
            Tap(game, "c002 alpha_02");
            game.Frames(30);
            BillingService.MarkPaid("unlock_team_alpha_challenges");
            Tap(game, "Product1/ProductPanel(Clone)/Price");
            Tap(game, "MiniShopExitButton");
            game.Frames(30);
            Tap(game, "c002 alpha_02");

            Assert.Contains("HSM enter Root/FrontEnd/PodiumToRace", game.Output);
            Assert.Equal("alpha_02", ChallengeContext.CurrentChallenge.NameID);
            UserProfile.ClearOwnedItems();
            UserProfile.IsTutorialComplete = false;
        }
    }

    [Fact]
    public void ACardsTapShowsItsCollectionsFrameWithItsDataOnThePodium()
    {
        using (Game game = new Game(false))
        {
            UserProfile.IsTutorialComplete = true;
            CollectionContext.TeamCollections.QueryCollectionByID("card_team_alpha").SetViewStatus(Collection.ViewStatusNew);
            Host.LoadScene(Scenes.First, false);
            game.ToMenu();
            game.Frames(90);
            Tap(game, "CollectionTab");
            Assert.True(GameObject.Find("card_team_beta/Locked").activeSelf);
            Tap(game, "card_team_alpha");
            game.Frames(30);

            CollectionFrameController frame = UnityEngine.Object.FindObjectsOfType<CollectionFrameController>().Single();
            Assert.Equal("card_team_alpha", frame.CollectionID);
            Assert.False(frame.Locked);
            Assert.Equal("Driver_Alpha1", frame.transform.Find("Panel/unlocked/Driver_Pic").GetComponent<UISprite>().spriteName);
            Assert.Equal("3", Label(frame, "Panel/unlocked/Stat_Wins"));
            Assert.Equal("7", Label(frame, "Panel/unlocked/Stat_Podiums"));
            Assert.Equal("2nd (180 points)", Label(frame, "Panel/unlocked/Stat_Championship_Position"));
            Assert.Equal("Alex Archer", Label(frame, "Panel/unlocked/Name"));
            UserProfile.IsTutorialComplete = false;
        }
    }

    [Fact]
    public void ATiltTurnsThePodiumCarWhileTheGyroOptionIsOnAndTurningItOffTurnsTheCarBack()
    {
        using (Game game = new Game())
        {
            game.ToMenu();
            Transform car = Object.FindObjectOfType<CarModel>().transform;
            Quaternion heading = car.rotation;
            Assert.True(UserProfile.IsGyroOn);

            Host.Tilt(new Vector3(0f, 1f, 0f)); // Player's "tilt 0 1 0"
            game.Frames(30);
            Host.Tilt(Vector3.zero);
            game.Frames(30);
            Assert.InRange(Quaternion.Angle(heading, car.rotation), 10f, 30f);

            Tap(game, "SettingsButton");
            Tap(game, "GyroButton");
            Assert.InRange(Quaternion.Angle(heading, car.rotation), 0f, 0.1f);
            Host.Tilt(new Vector3(0f, 1f, 0f));
            game.Frames(30);
            Assert.InRange(Quaternion.Angle(heading, car.rotation), 0f, 0.1f);
        }
    }

    [Fact]
    public void DrivingTheTutorialItsGatesAdvanceItsLayersAndTheLayersTriggersShowTheHelpersInTurn()
    {
        using (Game game = new Game(false))
        {
            RaceSessionTests.EnterRace(Resources.Load<Challenge>("ChallengeContext/Challenges/tutorial"));
            game.Frames(440);
            Transform layers = GameObject.Find("Silverstone/Tutorial").transform;
            GameObject kers = Object.FindObjectOfType<RaceHUD>().transform.Find("Helpers/RightHanded/KersHelper").gameObject;
            Assert.True(layers.Find("Right1").gameObject.activeSelf);
            Assert.False(kers.activeSelf);

            CarPhysicsNew physics = GameSession.Users.LocalUser.CarPointer.GetComponent<CarPhysicsNew>();
            bool braked = false; // the first layer's brake-assist zone before the first turn
            for (int i = 0; i < 600 && !layers.Find("Right2").gameObject.activeSelf; i++)
            {
                game.Frames(1);
                braked |= physics.Brake == 1f;
            }
            Assert.True(braked);
            Assert.False(layers.Find("Right1").gameObject.activeSelf);
            Assert.True(layers.Find("Right2").gameObject.activeSelf);
            game.Frames(30); // on down the back straight, over the layer's KERS trigger
            Assert.True(kers.activeSelf);
        }
    }
}
