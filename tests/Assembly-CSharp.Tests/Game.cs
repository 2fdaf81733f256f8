using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as Player does, in a fresh world, and captures what it prints.
/// </summary>
public sealed class Game : IDisposable
{
    private readonly StringWriter m_output = new StringWriter();
    private readonly TextWriter m_console = Console.Out;

    public Game() : this(true)
    {
    }

    /// <summary>A fresh world; started, it has opened scene 0 as Player does.</summary>
    public Game(bool start)
    {
        Host.Reset();
        Host.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        Host.PersistentDataPath = Path.Combine(Path.GetTempPath(), "F1ChallengeTests", Guid.NewGuid().ToString("N"));
        Console.SetOut(m_output);
        // A fresh process has no performance settings yet (ScaledPerformanceManager keeps them in a static).
        typeof(ScaledPerformanceManager).GetField("s_currentSettings", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        RaceContext.Reset(); // nor a finished race
        // nor an input monitor, whose bindings keep the time each last fired (this world's clock starts again at 0)
        typeof(ScaledPerformanceManager).Assembly.GetType("ActionManager").GetField("s_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Scenes.Register();
        if (start)
        {
            Host.LoadScene(Scenes.First, false);
        }
    }

    public string Output
    {
        get { return m_output.ToString(); }
    }

    public void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Host.RunFrame();
        }
    }

    /// <summary>Runs the flow from boot to the menu, tapping through the loading screen and the first notice.</summary>
    public void ToMenu()
    {
        Frames(150);
        UICamera.Tap(GameObject.Find("TapToContinueButton"));
        Frames(3);
        UICamera.Tap(GameObject.Find("DismissButton"));
        Frames(3);
    }

    /// <summary>The core scene's EncryptionHelper, the key to the encrypted track bundles, in a world without the core scene.</summary>
    public void TrackKey()
    {
        string core = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Scenes", Scenes.CoreObjects + ".json"));
        Host.BuildScene("[" + Newtonsoft.Json.Linq.JArray.Parse(core).First(o => (string)o["name"] == "EncryptionHelper") + "]");
    }

    public void Dispose()
    {
        Console.SetOut(m_console);
        Host.Reset();
        Host.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources"); // for tests without a Game
    }
}
