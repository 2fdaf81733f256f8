using System.Collections.Generic;
using Master.Operations;
using MicroF1.GameData;
using Shared.Race;
using UnityEngine;
using Xunit;

public class RaceRulesTests
{
    // The placeholder track under TrackRoot, a ghost-race session of three laps, and racers at the given track positions.
    private static RaceLogic.ClientRaceDataProvider Race(Game game, params float[] positions)
    {
        game.TrackKey();
        TrackDefinition silverstone = (TrackDefinition)Resources.Load("Tracks/Silverstone");
        silverstone.Instantiate(new GameObject("TrackRoot").transform, (scene, parameters) => silverstone.Track.Unload());
        game.Frames(20);
        GameSession.SetupSession(typeof(GhostRaceState));
        GameSession.RaceState = GameSession.AvailableRaceState[0];
        GameSession.RaceState.RequestSetLapCount(3);
        TrackCornerMarkup markup = ((TrackCornerMarkupSerializer)Object.FindObjectOfType(typeof(TrackCornerMarkupSerializer))).GetCornerMarkup();
        markup.Initialise();
        RaceLogic.ClientRaceDataProvider race = new RaceLogic.ClientRaceDataProvider
        {
            TrackCornerData = markup, RaceState = ERaceStates.Racing, ClientRacers = new List<ClientRacer>(), ClientRacerMap = new Dictionary<int, ClientRacer>()
        };
        for (int i = 0; i < positions.Length; i++)
        {
            ClientRacer racer = new ClientRacer(new UserState { ActorNumber = i + 1 }) { NormalisedTrackPosition = positions[i], LapTimes = new int[3] };
            race.ClientRacers.Add(racer);
            race.ClientRacerMap[i + 1] = racer;
        }
        race.LocalRacer = race.ClientRacers[0];
        return race;
    }

    // Moves the racers along the oval's centre line at the given laps a second, frame by frame, as the physics would,
    // and runs the modules after each move as the race logic does.
    private static void Drive(Game game, RaceLogic.ClientRaceDataProvider race, float seconds, float[] lapsPerSecond, params RaceLogic[] modules)
    {
        WaypointController track = (WaypointController)Object.FindObjectOfType(typeof(WaypointController));
        for (float t = 0f; t < seconds; t += Host.FrameStep)
        {
            game.Frames(1);
            race.Timestamp = (int)(Time.time * 1000f);
            for (int i = 0; i < lapsPerSecond.Length; i++)
            {
                ClientRacer racer = race.ClientRacers[i];
                racer.NormalisedTrackPosition = (racer.NormalisedTrackPosition + lapsPerSecond[i] * Host.FrameStep + 1f) % 1f;
                Vector3 position = track.CenterLine.GetPointByNormalizedDistance(racer.NormalisedTrackPosition);
                racer.PosX = position.x;
                racer.PosZ = position.z;
            }
            foreach (RaceLogic module in modules)
            {
                module.Update(race);
            }
        }
    }

    private static RaceLogic[] Start(RaceLogic.ClientRaceDataProvider race, params RaceLogic[] modules)
    {
        foreach (RaceLogic module in modules)
        {
            module.Initialise(race);
            module.RaceStart(race);
        }
        return modules;
    }

    [Fact]
    public void ALapCountsOnlyAfterTheGatesOfAFullLapAndIsTimedAtTheInterpolatedLineCrossing()
    {
        using (Game game = new Game(false))
        {
            RaceLogic.ClientRaceDataProvider race = Race(game, 0.99f, 0.99f);
            RaceLogic[] timing = Start(race, new LapTiming());
            Drive(game, race, 1f, new[] { 0.035f, 0.035f }, timing);
            race.ClientRacers[1].NormalisedTrackPosition = 0.9f;   // the second car cuts back before the line

            Drive(game, race, 28.5f, new[] { 0.035f, 0.035f }, timing);

            Assert.Equal(2, race.ClientRacers[0].CurrentLap);
            Assert.InRange(race.ClientRacers[0].LapTimes[0], 28570, 28573);   // 1 / 0.035 s, between two frames
            Assert.Equal(1, race.ClientRacers[1].CurrentLap);
        }
    }

    [Fact]
    public void SectorTimesSplitALapInThree()
    {
        using (Game game = new Game(false))
        {
            RaceLogic.ClientRaceDataProvider race = Race(game, 0.99f);
            ClientRacer racer = race.LocalRacer;
            RaceLogic[] modules = Start(race, new LapTiming(), new SectorTimes());
            Drive(game, race, 11f, new[] { 0.035f }, modules);

            Assert.Equal((byte)2, racer.UserProperties[EGameplayParameters.Sector]);
            Assert.InRange((long)racer.UserProperties[EGameplayParameters.SectorTime], 9490L, 9560L);

            Drive(game, race, 20f, new[] { 0.035f }, modules);

            Assert.Equal((byte)1, racer.UserProperties[EGameplayParameters.Sector]);
            Assert.InRange((long)racer.UserProperties[EGameplayParameters.SectorTime], 9490L, 9560L);
        }
    }

    [Fact]
    public void TheCarAheadOnProgressRanksFirstAndAFinishedCarAboveAnUnfinishedOne()
    {
        using (Game game = new Game(false))
        {
            RaceLogic.ClientRaceDataProvider race = Race(game, 0.1f, 0.3f, 0.2f);
            race.ClientRacers.ForEach(r => r.LapProgress = r.NormalisedTrackPosition);
            PositionSorter sorter = new PositionSorter();
            sorter.Initialise(race);
            sorter.Update(race);

            Assert.Equal(new[] { 3, 1, 2 }, race.ClientRacers.ConvertAll(r => (int)r.UserProperties[(byte)UserProperties.ForcedPosition]));
            Assert.Equal(new byte[] { 3, 1, 2 }, race.ClientRacers.ConvertAll(r => r.RacePosition));

            race.ClientRacers[0].CurrentLap = 4;
            sorter.Update(race);

            Assert.Equal(new byte[] { 1, 2, 3 }, race.ClientRacers.ConvertAll(r => r.RacePosition));
        }
    }

    [Fact]
    public void GoingBackwardsForHalfASecondSetsGoingWrongWay()
    {
        using (Game game = new Game(false))
        {
            RaceLogic.ClientRaceDataProvider race = Race(game, 0.5f);
            RaceLogic[] griefing = Start(race, new Griefing());
            Drive(game, race, 0.4f, new[] { -0.01f }, griefing);
            Assert.False(race.LocalRacer.GetCarStateFlag(CarStateFlags.GoingWrongWay));

            Drive(game, race, 0.2f, new[] { -0.01f }, griefing);
            Assert.True(race.LocalRacer.GetCarStateFlag(CarStateFlags.GoingWrongWay));
        }
    }

    [Fact]
    public void ASecondCarWithinASecondAtTheDetectionPointFromLapTwoGetsDrs()
    {
        using (Game game = new Game(false))
        {
            // the detection point lies at 0.40 of the lap, the zone from 0.43 on; the cars pass it 0.25 s and 1.5 s apart
            RaceLogic.ClientRaceDataProvider race = Race(game, 0.395f, 0.39f, 0.36f);
            race.ClientRacers.ForEach(r => r.CurrentLap = 2);
            RaceLogic[] drs = Start(race, new DRSZones());
            Drive(game, race, 1.2f, new[] { 0.02f, 0.02f, 0.02f }, drs);
            Assert.Equal(new[] { false, true, false }, race.ClientRacers.ConvertAll(r => r.GetCarStateFlag(CarStateFlags.DetectedForDRS)));

            Drive(game, race, 1.3f, new[] { 0.02f, 0.02f, 0.02f }, drs);
            Assert.Equal(true, race.ClientRacers[1].UserProperties[(byte)UserProperties.InDRSZone]);
            Assert.False(race.ClientRacers[2].GetCarStateFlag(CarStateFlags.DetectedForDRS));
        }
    }

    [Fact]
    public void ACornerCutWarnsOnItsFirstLapThenPenalises()
    {
        using (Game game = new Game(false))
        {
            RaceLogic.ClientRaceDataProvider race = Race(game, 0.3f);
            ClientRacer racer = race.LocalRacer;
            RaceLogic[] cutting = Start(race, new CornerCutting());
            racer.CurrentLap = 1;
            racer.PosX = 80f;
            racer.PosZ = 330f;   // inside the first turn's apex circle
            cutting[0].Update(race);
            Assert.True(racer.GetCarStateFlag(CarStateFlags.WarningForCornerCutting));
            Assert.False(racer.GetCarStateFlag(CarStateFlags.SurfacePenaltyForCornerCutting));

            racer.CurrentLap = 2;
            cutting[0].Update(race);
            Assert.True(racer.GetCarStateFlag(CarStateFlags.SurfacePenaltyForCornerCutting));
        }
    }

    [Fact]
    public void AQualifyingLapSlowerThanItsGoalEndsTheRace()
    {
        ChallengeContext.CurrentChallenge = RaceSessionTests.Alpha01();   // lap goals, read from the back: 27 s, then 23 s
        ClientRacer racer = new ClientRacer(new UserState()) { CurrentLap = 1, LapTimes = new[] { 26000, 24000, 0 } };
        RaceLogic.ClientRaceDataProvider race = new RaceLogic.ClientRaceDataProvider { LocalRacer = racer };
        Qualification qualification = new Qualification();
        qualification.RaceStart(race);

        racer.CurrentLap = 2;
        qualification.Update(race);
        Assert.False(race.ShouldEndRace);

        racer.CurrentLap = 3;
        qualification.Update(race);
        Assert.True(race.ShouldEndRace);
    }
}
