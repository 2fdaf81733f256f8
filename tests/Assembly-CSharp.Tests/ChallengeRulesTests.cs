using System;
using System.IO;
using Master.Operations;
using MicroF1.GameData;
using UnityEngine;
using Xunit;

// The rules each challenge's modes and features bring in, as SetupChallenge adds them to GhostRaceLogic, in races run
// through the race flow (the car drives itself, as in touch mode).
public class ChallengeRulesTests
{
    // Enters the race of the named challenge and runs it to the result screen, calling the check each racing frame.
    private static void Race(Game game, string name, Action<ClientRacer> check)
    {
        ChallengeContext.CurrentChallenge = Resources.Load<Challenge>("ChallengeContext/Challenges/" + name);
        string core = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Scenes", Scenes.CoreObjects + ".json"));
        Host.RegisterScene("Race", () => Host.BuildScene(core.Replace("HSM/States/Root", "HSM/States/Race")));
        Host.LoadScene("Race", false);
        for (int frame = 0; frame < 3000 && !UnityEngine.Object.FindObjectOfType<ResultScreen>(); frame++)
        {
            game.Frames(1);
            GhostRaceLogic logic = UnityEngine.Object.FindObjectOfType<GhostRaceLogic>();
            if (logic && GameSession.RaceState.State == ERaceStates.Racing)
            {
                check(logic.DataProvider.LocalRacer);
            }
        }
        game.Frames(60);
    }

    private static RaceResult Result(int actor)
    {
        return ((GhostRaceState)GameSession.RaceState).GetResultFor(actor);
    }

    [Fact]
    public void TheGrandPrixTimesSectorsChargesAndSpendsKersOpensDrsInItsZoneOnLapTwoAndScoresThePosition()
    {
        using (Game game = new Game(false))
        {
            UserState user = null;
            float kersBefore = 0f, kersAfter = 0f;
            long sectorTime = 0;
            bool drsUsed = false;
            Race(game, "beta_04", racer =>
            {
                user = racer.User;
                if (kersBefore == 0f && racer.CurrentLap == 2 && racer.NormalisedTrackPosition > 0.7f)
                {
                    kersBefore = user.KERSAmount;
                    Host.PressKey(KeyCode.Space, 1f);   // Player's "key Space 1"
                }
                if (kersBefore > 0f && kersAfter == 0f && racer.NormalisedTrackPosition > 0.85f)
                {
                    kersAfter = user.KERSAmount;
                }
                if (racer.UserProperties.ContainsKey(EGameplayParameters.SectorTime))
                {
                    sectorTime = Math.Max(sectorTime, Convert.ToInt64(racer.UserProperties[EGameplayParameters.SectorTime]));
                }
                if (user.DRSAvailable == DRSState.Available)
                {
                    Assert.Equal(2, racer.CurrentLap);
                    Assert.InRange(racer.NormalisedTrackPosition, 0.42f, 0.67f);   // the back straight's zone
                    Host.PressKey(KeyCode.D, 0f);
                }
                drsUsed |= user.CarPointer.GetComponent<CarPhysicsNew>().UsingDRS;
            });

            Assert.Equal(6.6f, kersBefore, 1);
            Assert.InRange(kersAfter, kersBefore - 1.1f, kersBefore - 0.9f);
            Assert.InRange(sectorTime, 4000L, 8000L);
            Assert.True(drsUsed);
            RaceResult local = Result(1);
            Assert.Equal(UserRaceFinishReason.Finished, local.State);
            Assert.Equal(Math.Max(0, 4 - local.FinishPosition), RaceContext.StarsThisRun);   // gold 1st, silver 2nd, bronze 3rd
        }
    }

    [Fact]
    public void InTheDuelTheCarBehindTheGhostSlipstreamsAndOvertakingItEarnsEveryStar()
    {
        using (Game game = new Game(false))
        {
            bool slipstreamed = false;
            Race(game, "alpha_05", racer => slipstreamed |= racer.Slipstreaming > 0f);

            Assert.True(slipstreamed);
            Assert.True(Result(1).FinishPosition < Result(2).FinishPosition);
            Assert.Equal(1, Result(1).Overtakes);
            Assert.Equal(3, RaceContext.StarsThisRun);
        }
    }

    [Fact]
    public void AQualifyingLapSlowedByACornerCutAndAWrongWayEndsTheRunAfterTheCutsWarningAndTheGriefingCheck()
    {
        using (Game game = new Game(false))
        {
            bool cut = false, warned = false, wrongWay = false;
            Vector3 position = Vector3.zero;
            Quaternion rotation = Quaternion.identity;
            Race(game, "alpha_04", racer =>
            {
                LocalCarPositionSetter car = racer.User.CarPointer.GetComponent<LocalCarPositionSetter>();
                if (!cut && racer.NormalisedTrackPosition > 0.2f && racer.NormalisedTrackPosition < 0.3f)
                {
                    cut = true;   // onto the grass inside the first turn's apex circle, heading back
                    position = car.transform.position;
                    rotation = car.transform.rotation;
                    car.MoveCarToPosition(new Vector3(80f, 0f, 320f), Quaternion.Euler(0f, -90f, 0f));
                }
                warned |= racer.GetCarStateFlag(CarStateFlags.WarningForCornerCutting);
                if (!wrongWay && racer.GetCarStateFlag(CarStateFlags.GoingWrongWay))
                {
                    wrongWay = true;
                    car.MoveCarToPosition(position, rotation);   // back where it left the track
                }
            });

            Assert.True(warned);
            Assert.True(wrongWay);
            RaceResult local = Result(1);
            Assert.Equal(1, local.CompletedLapsCount);   // of three: the first lap missed its 19 s goal
            Assert.True(local.LapTimes[0] > 19000);
            Assert.Equal(0, RaceContext.StarsThisRun);
        }
    }
}
