using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Master.Operations;
using MicroF1.GameData;
using UnityEngine;
using Xunit;

public class RaceSessionTests
{
    internal static Challenge Alpha01()
    {
        return Resources.Load<Challenge>("ChallengeContext/Challenges/alpha_01");
    }

    // the menu that picks a challenge is not built yet: the challenge is set and the Race state entered directly
    internal static void EnterRace(Challenge challenge = null)
    {
        ChallengeContext.CurrentChallenge = challenge ?? Alpha01();
        ChallengeContext.CurrentTeam = ChallengeContext.CurrentChallenge.PlayerTeam; // as the front end's SetTeamToLast does
        string core = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Scenes", Scenes.CoreObjects + ".json"));
        Host.RegisterScene("Race", () => Host.BuildScene(core.Replace("HSM/States/Root", "HSM/States/Race")));
        Host.LoadScene("Race", false);
    }

    [Fact]
    public void TheRaceFlowRacesTheCarDrivenFromTheKeysAndTheGhostRoundTheTrackToTheRaceEnd()
    {
        using (Game game = new Game(false))
        {
            EnterRace();
            game.Frames(30);

            Assert.Equal(ERaceStates.ReadyToStart, GameSession.RaceState.State);
            // the grid's go one-shot waits for the race to be ready to start, not for the track's loading
            Assert.Contains("Audio: PlayOneShot Grid_Go on OneShot", game.Output.Substring(game.Output.IndexOf("Race/WaitForReadyToStart")));
            GhostRaceState race = (GhostRaceState)GameSession.RaceState;
            UserState ghost = GameSession.Users.GetUser(2);
            GameObject car = GameSession.Users.LocalUser.CarPointer;
            Assert.Equal(GameObject.Find("Grid2").transform.position, car.transform.position);
            game.Frames(410); // the race-start cinematic and the intro fly-through come before the countdown

            Assert.Equal(ERaceStates.Racing, GameSession.RaceState.State);
            GhostRacer frames = (GhostRacer)Resources.Load("Ghosts/SilverstoneGold");
            frames.LoadGhostData(1f);
            float trackPosition = ghost.CarPointer.GetComponent<GhostPlaybackContext>().ClientRacerData.NormalisedTrackPosition;
            GhostFrameData frame = frames.GetFrameAtTime(frames.FindTimeAtPosition(trackPosition), 1f, true);
            Assert.InRange(trackPosition, 0.02f, 0.5f);
            Assert.True(Vector3.Distance(new Vector3(frame.PosX, frame.PosY, frame.PosZ), ghost.CarPointer.transform.position) < 2f);

            // Player's "key W 10"; the aim point on the track's input plane steers the car round the oval
            Host.PressKey(KeyCode.W, 10f);
            game.Frames(240);
            Assert.InRange(car.GetComponent<CarPhysicsNew>().Speed, 40f, 90f);
            Assert.InRange(car.GetComponent<CarLap>().GetNormalizedProgress(), 0.5f, 0.9f);
            Assert.Contains(SurfaceType.SurfaceID.Tarmac_Surface, car.GetComponent<CarPhysicsNew>().CurrentSurfaceIds);
            game.Frames(360);

            RaceResult player = race.GetResultFor(1);
            Assert.Equal(UserRaceFinishReason.Finished, player.State);
            Assert.Equal(1, player.CompletedLapsCount);
            Assert.True(player.FinishPosition < race.GetResultFor(2).FinishPosition);
            Assert.Equal(3, RaceContext.StarsThisRun);
            Assert.True(UICamera.Tap(GameObject.Find("DismissButton"))); // the collection unlock dialog over them
            game.Frames(30);
            Assert.True(UICamera.Tap(GameObject.Find("CloseButton"))); // the share popup over the result screen
            game.Frames(30);
            Assert.True(UICamera.Tap(GameObject.Find("Quit"))); // the result screen's way on
            game.Frames(30);
            Assert.False(GameSession.IsValid);
            foreach (string state in new[] { "SetupChallenge", "TrackLoader", "SetupRace", "Countdown", "SetRaceGreenLight", "ReportChallengeComplete/WaitForChallengeComplete", "ShutdownGameSession", "TrackUnloader" })
            {
                Assert.Contains("HSM exit Race/" + state, game.Output);
            }
            Assert.DoesNotContain("Exception", game.Output);
        }
    }

    [Fact]
    public void ARunEarnsTheStarsOfItsLapTimeAgainstTheGoldFirstGoalsOnTheHUDAsOnTheResult()
    {
        using (Game game = new Game(false))
        {
            EnterRace();   // alpha_01: gold 17 s, silver 23 s, bronze 27 s; a clean lap takes 16.6 s
            game.Frames(590);
            // Player's "touch 100,320 2": a thumb on the brake, which costs time (a reset's wait runs on the wall clock)
            Host.Touch(new Touch { position = new Vector2(100f, 320f), phase = TouchPhase.Began });
            game.Frames(1);
            Host.Touch(new Touch { position = new Vector2(100f, 320f), phase = TouchPhase.Stationary });
            game.Frames(60);
            Host.Touch();
            int hudStars = 0;
            for (int frame = 0; frame < 1500 && GameSession.RaceState.State == ERaceStates.Racing; frame++)
            {
                int lapTime = (int)GameSession.LapData.CurrentLapTime.TotalMilliseconds;
                hudStars = Array.FindAll(UnityEngine.Object.FindObjectsOfType<UISprite>(), s => s.spriteName == "HUDStarOn" && s.enabled).Length;
                Assert.Equal(Alpha01().Goals.FindAll(g => lapTime <= g.GoalTarget).Count, hudStars);
                game.Frames(1);
            }
            game.Frames(60);

            int lap = ((GhostRaceState)GameSession.RaceState).GetResultFor(1).FastestLap;
            Assert.True(lap > 17000);   // slower than gold
            Assert.Equal(Alpha01().Goals.FindAll(g => lap <= g.GoalTarget).Count, RaceContext.StarsThisRun);
            Assert.Equal(RaceContext.StarsThisRun, hudStars);
        }
    }

    private class Recorder : RaceLogic
    {
        public List<string> Calls;
        public int Priority;

        public override int UpdatePriority { get { return Priority; } }

        public override void Initialise(ClientRaceDataProvider dataProvider) { Calls.Add("Initialise" + Priority); }

        public override void RaceStart(ClientRaceDataProvider dataProvider) { Calls.Add("RaceStart" + Priority); }

        public override void RaceEnd(ClientRaceDataProvider dataProvider) { Calls.Add("RaceEnd" + Priority); }

        public override void Update(ClientRaceDataProvider dataProvider)
        {
            dataProvider.LocalRacer.CurrentLap = (short)(dataProvider.RaceState == ERaceStates.Racing ? 2 : 1);
        }
    }

    [Fact]
    public void GhostRaceLogicRunsItsModulesInPriorityOrderToTheRaceEndAndTheSessionEnds()
    {
        using (Game game = new Game(false))
        {
            ChallengeContext.CurrentChallenge = Alpha01();
            new GameObject("GameSession", typeof(GameSession));
            GameSession.SetupSession(typeof(GhostRaceState));
            Assert.True(GameSession.IsValid);
            GameSession.RaceState = GameSession.AvailableRaceState[0];
            GameSession.RaceState.RequestSetLapCount(1);
            GameSession.ConnectToGame(null, null);
            GhostRaceLogic logic = new GameObject("Logic", typeof(GhostRaceLogic)).GetComponent<GhostRaceLogic>();
            logic.SetNetworkHandler((GhostRaceNetworkHandler)GameSession.NetworkHandler);
            logic.GhostToFollow = 0;
            List<string> calls = new List<string>();
            logic.AddRaceLogicModule(new Recorder { Calls = calls, Priority = 2 });
            logic.AddRaceLogicModule(new Recorder { Calls = calls, Priority = 1 });
            logic.Setup();
            GameSession.Users.LocalUser.CarPointer = new GameObject("Car", typeof(CarLap));
            GameSession.Users.LocalUser.State = EUserState.Loaded;
            logic.Run();
            game.Frames(3);
            Assert.Equal(ERaceStates.ReadyToStart, GameSession.RaceState.State);

            GameSession.RaceState.GreenLight = true;
            game.Frames(3);

            Assert.Equal(ERaceStates.Finished, GameSession.RaceState.State);
            Assert.Equal(new[] { "Initialise1", "Initialise2", "RaceStart1", "RaceStart2", "RaceEnd1", "RaceEnd2" }, calls);
            Assert.Equal(UserRaceFinishReason.Finished, ((GhostRaceState)GameSession.RaceState).GetResultFor(1).State);
            GameSession.EndSession();
            Assert.False(GameSession.IsValid);
        }
    }

    [Fact]
    public void ARaceUpdateSetsTheLapsTrackStateAndStartTime()
    {
        GhostRaceState state = new GhostRaceState();
        state.ApplyRaceUpdate(new Hashtable { { (byte)100, 3 }, { (byte)101, 2 }, { (byte)102, 5000 }, { (byte)103, (byte)ERaceStates.Racing } });

        Assert.Equal(3, state.LapCount);
        Assert.Equal(2, state.TrackID);
        Assert.Equal(5000, state.ScheduledRaceStartTime);
        Assert.Equal(ERaceStates.Racing, state.State);
    }
}
