using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

public class AudioTests
{
    private static void Load(string json)
    {
        Host.RegisterScene("Audio", () => Host.BuildScene(json));
        Host.LoadScene("Audio", true);
    }

    private static void Wav(string dir, string name, int seconds)
    {
        using (BinaryWriter w = new BinaryWriter(File.Create(Path.Combine(dir, name + ".wav"))))
        {
            w.Write(Encoding.ASCII.GetBytes("RIFF"));
            w.Write(36 + seconds * 100);
            w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(100); w.Write(100); w.Write((short)1); w.Write((short)8);
            w.Write(Encoding.ASCII.GetBytes("data"));
            w.Write(seconds * 100);
            w.Write(new byte[seconds * 100]);
        }
    }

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
    public void AMixerPresetLowersItsGroupsAndTheRelayRescalesItsSources()
    {
        using (Game game = new Game())
        {
            game.Frames(2);
            Load("[ { 'name': 'Horns', 'components': [ { 'type': 'AudioSource', 'fields': { 'm_Volume': 0.8 } }, " +
                "{ 'type': 'Legacy_AudioMixerRelay', 'fields': { 'm_relevantSources': [ '#:AudioSource' ] } } ] } ]");
            AudioSource horns = Object.FindObjectOfType<AudioSource>();

            // As RaceAudio does at the end of a race: the core mixer's preset takes the master group to 0 over 1 s.
            Fabric.GetDynamicMixer.Instance().AddPreset("RaceAudioMute");
            game.Frames(16);
            Assert.InRange(horns.volume, 0.3f, 0.5f);
            game.Frames(16);
            Assert.Equal(0f, horns.volume);
        }
    }

    [Fact]
    public void AnAmbienceBankChangeCrossfadesAndStoppingFadesOut()
    {
        using (Game game = new Game(false))
        {
            Host.ResourcesPath = Path.Combine(Host.PersistentDataPath, "Resources");
            Directory.CreateDirectory(Host.ResourcesPath);
            Wav(Host.ResourcesPath, "Main", 10);
            Wav(Host.ResourcesPath, "HQ", 10);
            Load("[ { 'name': 'Mixer', 'components': [ { 'type': 'AudioMixer' } ] }, { 'name': 'Ambience', 'components': [ { 'type': 'Legacy_AmbiencePlayer', 'fields': { " +
                "'m_ambiences': [ '#Main:Legacy_AmbienceBank', '#HQ:Legacy_AmbienceBank' ], 'm_audioSources': [ '#A:AudioSource', '#B:AudioSource' ], 'm_fadeTime': 0.5, " +
                "'m_crossFadeCurve': { 'm_Keys': [ { 'm_Time': 0, 'm_Value': 0 }, { 'm_Time': 1, 'm_Value': 1 } ] } } } ], 'children': [ " +
                "{ 'name': 'A', 'components': [ { 'type': 'AudioSource' } ] }, { 'name': 'B', 'components': [ { 'type': 'AudioSource' } ] }, " +
                "{ 'name': 'Main', 'components': [ { 'type': 'Legacy_AmbienceBank', 'fields': { 'm_bankSounds': [ 'Main' ] } } ] }, " +
                "{ 'name': 'HQ', 'components': [ { 'type': 'Legacy_AmbienceBank', 'fields': { 'm_bankSounds': [ 'HQ' ] } } ] } ] } ]");
            game.Frames(1);
            Legacy_AmbiencePlayer player = Object.FindObjectOfType<Legacy_AmbiencePlayer>();
            AudioSource a = GameObject.Find("A").GetComponent<AudioSource>();
            AudioSource b = GameObject.Find("B").GetComponent<AudioSource>();
            player.ChangeBank(Legacy_AmbiencePlayer.AmbienceBankType.FrontendMain);
            player.IsPlaying = true;
            game.Frames(40);
            Assert.Equal(1f, a.volume);

            player.ChangeBank(Legacy_AmbiencePlayer.AmbienceBankType.FrontendHQ);
            game.Frames(15);
            Assert.Equal("HQ", b.clip.name);
            Assert.InRange(a.volume, 0.2f, 0.8f);
            Assert.InRange(b.volume, 0.2f, 0.8f);

            player.IsPlaying = false;
            game.Frames(40);
            Assert.False(a.isPlaying || b.isPlaying);
            Assert.Equal(0f, b.volume);
        }
    }
    [Fact]
    public void CarAudioCrossfadesItsTwoSourcesBetweenRevBandsAsTheRpmRisesAtTheMixerGroupVolume()
    {
        using (Game game = new Game())
        {
            game.Frames(2);
            string one = "{ 'm_Keys': [ { 'm_Time': 0, 'm_Value': 1 }, { 'm_Time': 1, 'm_Value': 1 } ] }", up = "{ 'm_Keys': [ { 'm_Time': 0, 'm_Value': 0, 'm_OutTangent': 1 }, { 'm_Time': 1, 'm_Value': 1, 'm_InTangent': 1 } ] }";
            Load("[ { 'name': 'Audio', 'components': [ { 'type': 'CarAudio', 'fields': { 'm_revs1': '#A:AudioSource', 'm_revs2': '#B:AudioSource', 'm_exhaust': '#X:CarExhaust', " +
                "'m_revManagerOn': false, 'm_volumeToRevsAccelCurve': " + one + ", 'm_volumeToSpeedAccelCurve': " + one + ", 'm_volumeToRevsDecelCurve': " + one + ", 'm_volumeToSpeedDecelCurve': " + one + ", " +
                "'m_rpmBands': [ { 'rpmLow': 0, 'rpmHigh': 10000, 'pitchLow': 0.5, 'pitchHigh': 1, 'pitchCurve': " + up + ", 'bandFade': " + up + " }, " +
                "{ 'rpmLow': 8000, 'rpmHigh': 20000, 'pitchLow': 0.8, 'pitchHigh': 1.5, 'pitchCurve': " + up + ", 'bandFade': " + up + " } ] } } ], 'children': [ " +
                "{ 'name': 'A', 'components': [ { 'type': 'AudioSource' } ] }, { 'name': 'B', 'components': [ { 'type': 'AudioSource' } ] }, " +
                "{ 'name': 'X', 'components': [ { 'type': 'AudioSource' }, { 'type': 'CarExhaust', 'fields': { 'm_effects': '#X:AudioSource' } } ] } ] } ]");
            GameObject car = (GameObject)Object.Instantiate(Resources.Load("Race/PlayerCar"), Vector3.zero, Quaternion.identity);
            car.GetComponent<CarControl>().enabled = false;
            GameObject.Find("Audio").transform.parent = car.transform;
            CarPhysicsNew physics = car.GetComponent<CarPhysicsNew>();
            AudioSource a = GameObject.Find("A").GetComponent<AudioSource>();
            AudioSource b = GameObject.Find("B").GetComponent<AudioSource>();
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

            Fabric.GetDynamicMixer.Instance().AddPreset("RaceAudioMute");
            game.Frames(32);
            Assert.All(new[] { a, b }, s => Assert.True(s.mute || s.volume == 0f));
        }
    }
}
