using UnityEngine;
using Xunit;

public class AudioTests
{
    [Fact]
    public void TheFrontEndPlaysItsMusicAndMutingMusicSilencesIt()
    {
        using (Game game = new Game())
        {
            game.ToMenu();
            Assert.Contains("Fabric: PlaySound FE_Music on FrontendMusic -> 1 playing, volume 1", game.Output);

            AudioManager.MuteMusic(true);

            Assert.Contains("Fabric: SetVolume FE_Music 0 -> 1 playing, volume 0", game.Output);
        }
    }

    [Fact]
    public void AMixerPresetLowersItsGroupsAndTheRelayRescalesTheGrandstandsAirhorn()
    {
        using (Game game = new Game(false))
        {
            RaceSessionTests.EnterRace();
            game.Frames(30);
            AudioSource horns = GameObject.Find("TrackAudio/Grandstand/Airhorn").GetComponent<AudioSource>();
            Assert.Equal(1f, horns.volume);

            // As RaceAudio does at the end of a race: the core mixer's preset takes the master group to 0 over 1 s.
            Fabric.GetDynamicMixer.Instance().AddPreset("RaceAudioMute");
            game.Frames(16);
            Assert.InRange(horns.volume, 0.3f, 0.7f);
            game.Frames(16);
            Assert.Equal(0f, horns.volume);
        }
    }

    [Fact]
    public void TheTracksAmbienceFadesItsBankInAtTheGroupVolumeAndStoppingFadesItOut()
    {
        using (Game game = new Game(false))
        {
            RaceSessionTests.EnterRace();
            game.Frames(30);
            Legacy_AmbiencePlayer player = Object.FindObjectOfType<Legacy_AmbiencePlayer>();
            AudioSource a = GameObject.Find("TrackAudio/Ambience/A").GetComponent<AudioSource>();
            AudioSource b = GameObject.Find("TrackAudio/Ambience/B").GetComponent<AudioSource>();
            player.ChangeBank(Legacy_AmbiencePlayer.AmbienceBankType.InRace);
            player.IsPlaying = true;
            game.Frames(15);
            Assert.Equal("Ambience_InRace", a.clip.name);
            Assert.InRange(a.volume, 0.2f, 0.8f);
            game.Frames(50); // its fade counts at most 1/60 s a frame
            Assert.Equal(1f, a.volume);

            player.IsPlaying = false;
            game.Frames(70);
            Assert.False(a.isPlaying || b.isPlaying);
            Assert.Equal(0f, a.volume);
        }
    }

    [Fact]
    public void ThePlayerCarsAudioCrossfadesItsTwoSourcesBetweenRevBandsAsTheRpmRisesAtTheMixerGroupVolume()
    {
        using (Game game = new Game())
        {
            game.Frames(2);
            GameObject car = (GameObject)Object.Instantiate(Resources.Load("Race/PlayerCar"), Vector3.zero, Quaternion.identity);
            car.GetComponent<CarControl>().enabled = false;
            CarPhysicsNew physics = car.GetComponent<CarPhysicsNew>();
            AudioSource a = GameObject.Find("Audio/Revs1").GetComponent<AudioSource>();
            AudioSource b = GameObject.Find("Audio/Revs2").GetComponent<AudioSource>();
            physics.Acceleration = 1f;
            while (physics.RPM < 4000f)
            {
                game.Frames(1);
            }
            Assert.InRange(physics.RPM, 4000f, 7900f);
            Assert.Equal(1f, a.volume, 3);
            Assert.Equal(0f, b.volume);

            while (physics.RPM < 8400f)
            {
                game.Frames(1);
            }
            float across = (physics.RPM - 8000f) / 2000f;
            Assert.InRange(across, 0.1f, 0.9f);
            Assert.Equal(1f - across, a.volume, 3);
            Assert.Equal(across, b.volume, 3);

            game.Frames(15);
            Assert.True(physics.RPM > 10000f);
            Assert.Equal(1f, b.volume, 3);
            Assert.True(a.mute);
            Assert.Contains("Audio: Play Exhaust_Accent on Exhaust", game.Output); // the upshifts' exhaust accents

            Object.Instantiate(Resources.Load("Race/GhostRaceLogic")); // the race's logic, which holds the mixer presets
            Fabric.GetDynamicMixer.Instance().AddPreset("RaceAudioMute");
            game.Frames(32);
            Assert.All(new[] { a, b }, s => Assert.True(s.mute || s.volume == 0f));
        }
    }

    [Fact]
    public void ThePlayerCarsSurfaceSoundFollowsTheSurfaceUnderItsWheels()
    {
        using (Game game = new Game(false))
        {
            RaceSessionTests.EnterRace();
            game.Frames(30);
            GameObject car = GameSession.Users.LocalUser.CarPointer;
            Assert.Contains("Fabric: PlaySound Surfaces/Surface on PlayerCar(Clone) -> 1 playing", game.Output);

            car.transform.position = new Vector3(40f, 0f, 150f); // off the track, on the grass inside the oval
            game.Frames(10);
            Object.Destroy(car);
            game.Frames(1);

            Assert.Contains("Fabric: StopSound Surfaces/Surface on PlayerCar(Clone) -> 0 playing, volume 1, SurfaceID 5", game.Output);
        }
    }

    [Fact]
    public void InTheRaceTheGrandstandsCrowdCheersAsTheCarGoesByAndTheGhostsPassByZingsAsThePlayerPassesIt()
    {
        using (Game game = new Game(false))
        {
            RaceSessionTests.EnterRace();
            game.Frames(410);
            Host.PressKey(KeyCode.W, 10f);
            game.Frames(300);

            Assert.Contains("Audio: Play Crowd_Idle on Crowd1", game.Output);
            Assert.Contains("Fabric: PlaySound Ambiance/LargeZingBy on Emitter -> 1 playing", game.Output);
        }
    }
}
