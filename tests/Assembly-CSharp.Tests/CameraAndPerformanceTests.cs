using System.IO;
using UnityEngine;
using Xunit;

public class CameraAndPerformanceTests
{
    private static void Load(string json)
    {
        Host.RegisterScene("Test", () => Host.BuildScene(json));
        Host.LoadScene("Test", true);
    }

    [Fact]
    public void LinearTransitionIsHalfwayAtHalfItsTimeAndInstantIsThereAtOnce()
    {
        using (Game game = new Game(false))
        {
            CameraController controller = new GameObject("Cam", typeof(Camera), typeof(CameraController)).GetComponent<CameraController>();
            CameraFrame from = CameraFrame.Create(Vector3.zero, Quaternion.identity, 40f, 10f);
            CameraFrame to = CameraFrame.Create(new Vector3(10f, 0f, 0f), Quaternion.identity, 60f, 20f);
            int finished = 0;
            controller.TransitionFinished += t => finished++;
            controller.SetFrame(from);
            controller.SetFrame(to, new CameraController.Transition { Method = CameraController.Transition.TransitionMethod.Linear, Time = 1f });
            game.Frames(15);

            Assert.Equal(50f, controller.GetFrame().FOV, 3);
            Assert.Equal(15f, controller.GetFrame().Radius, 3);
            Assert.Equal(5f, controller.GetFrame().Target.x, 3);
            Assert.Equal(50f, controller.camera.fieldOfView, 3);
            Assert.Equal(0, finished);

            controller.SetFrame(from, new CameraController.Transition { Method = CameraController.Transition.TransitionMethod.Instant });
            game.Frames(1);

            Assert.Equal(40f, controller.camera.fieldOfView);
            Assert.Equal(from.GetCameraPosition(), controller.camera.transform.position);
            Assert.Equal(1, finished);
        }
    }

    [Fact]
    public void ADragOrbitsTheTracksRaceStartViewWithinItsElevation()
    {
        using (Game game = new Game(false))
        {
            GameObject views = (GameObject)Object.Instantiate(Resources.Load("Overlays/Silverstone/Silverstone_Cameras"));
            OrbitCameraFrameProvider orbit = views.transform.Find("Views/GridOrbit").GetComponent<OrbitCameraFrameProvider>();
            float pivot = orbit.PivotAngle;
            Host.Touch(new Touch { position = new Vector2(300f, 320f), phase = TouchPhase.Began });
            game.Frames(1);
            Host.Touch(new Touch { position = new Vector2(500f, 320f), phase = TouchPhase.Moved });
            game.Frames(1);
            Host.Touch(new Touch { position = new Vector2(500f, 320f), phase = TouchPhase.Ended });
            game.Frames(10);
            Assert.True(orbit.PivotAngle > pivot + 10f);

            orbit.ElevationAngle = 90f;
            game.Frames(1);
            Assert.Equal(75f, orbit.ElevationAngle);
        }
    }

    [Fact]
    public void CameraFadeReachesItsAlphaAtItsTime()
    {
        using (Game game = new Game(false))
        {
            Host.ResourcesPath = Host.PersistentDataPath;
            Directory.CreateDirectory(Host.PersistentDataPath);
            File.WriteAllText(Path.Combine(Host.PersistentDataPath, "Fade.asset"), "{ 'type': 'Material' }");
            Load("[ { 'name': 'Cam', 'components': [ { 'type': 'CameraFade', 'fields': { 'm_material': 'Fade' } } ] } ]");
            CameraFade fade = Object.FindObjectOfType<CameraFade>();
            bool finished = false;
            fade.FadeFinished += () => finished = true;
            game.Frames(1);
            Assert.False(fade.FadeVisible);

            fade.FadeTo(1f, Color.black, 0.5f);
            game.Frames(8);
            Assert.InRange(fade.Alpha, 0.4f, 0.6f);
            Assert.True(fade.FadeVisible);
            Assert.False(finished);

            game.Frames(8);
            Assert.Equal(1f, fade.Alpha);
            Assert.True(finished);
        }
    }

    [Fact]
    public void PerformanceManagerPicksTheSettingsOfTheTier()
    {
        using (Game game = new Game())
        {
            game.Frames(1);

            Assert.Equal(ScaledPerformanceTarget.Standard, ScaledPerformanceManager.CurrentTarget);
            Assert.Same(Resources.Load("ScaledPerformance/Standard"), ScaledPerformanceManager.CurrentSettings);
            Assert.DoesNotContain("ASSERT", game.Output);
        }
    }
    [Fact]
    public void ATeamChangeRespawnsThePodiumCarWithTheNewTeamsModel()
    {
        using (Game game = new Game())
        {
            game.ToMenu();
            game.Frames(60);
            HighResCarSpawn spawner = Object.FindObjectOfType<HighResCarSpawn>();
            Assert.Equal("HighResCar_Alpha(Clone)", spawner.SpawnedCar.name);

            ChallengeContext.CurrentTeam = Resources.Load<LicensedTeamAsset>("Teams/TeamBeta");
            Assert.True(HighResCarChallengeWatcher.LockCarouselle);
            game.Frames(60);

            Assert.Equal("HighResCar_Beta(Clone)", Assert.Single(Object.FindObjectsOfType<CarModel>()).name);
            Assert.Same(spawner.transform, spawner.SpawnedCar.transform.parent);
            Assert.False(HighResCarChallengeWatcher.LockCarouselle);
        }
    }
}
