using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: opens scene 0 and runs the frame loop at a fixed step until Application.Quit or --frames N.
/// Stands in for the device: lines on standard input (click, key, type, wait, screen) reach the game.
/// </summary>
public static class Program
{
    private static float s_waitUntil;

    public static int Main(string[] args)
    {
        int frames = -1;
        for (int i = 0; i < args.Length - 1; i++)
        {
            if (args[i] == "--frames")
            {
                frames = int.Parse(args[i + 1], CultureInfo.InvariantCulture);
            }
            else if (args[i] == "--report-level")
            {
                DebugUtils.Level = (DebugUtils.ReportLevel)Enum.Parse(typeof(DebugUtils.ReportLevel), args[i + 1], true);
            }
        }

        // piped lines are a script read in step with the game; typed lines arrive in real time
        bool scripted = Console.IsInputRedirected;
        ConcurrentQueue<string> typed = new ConcurrentQueue<string>();
        if (!scripted)
        {
            Thread reader = new Thread(() => { string l; while ((l = Console.ReadLine()) != null) { typed.Enqueue(l); } });
            reader.IsBackground = true;
            reader.Start();
        }

        Scenes.Register();
        Host.LoadScene(Array.IndexOf(args, "--ghostviewer") >= 0 ? Scenes.GhostViewer : Scenes.First, false);
        for (int frame = 0; !Host.QuitRequested && (frames < 0 || frame < frames); frame++)
        {
            // the device's lines reach the game once it has left scene 0
            string line;
            while (Application.loadedLevel > 0 && Time.realtimeSinceStartup >= s_waitUntil && (scripted ? (line = Console.In.ReadLine()) != null : typed.TryDequeue(out line)))
            {
                Device(line.Trim());
            }
            Host.RunFrame();
            if (!scripted)
            {
                Thread.Sleep(TimeSpan.FromSeconds(Host.FrameStep));
            }
        }
        Host.Quit();
        return 0;
    }

    private static void Device(string line)
    {
        string[] words = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        string rest = words.Length > 1 ? words[1] : string.Empty;
        switch (words.Length > 0 ? words[0] : string.Empty)
        {
            case "":
                break;
            case "click":
                GameObject target = GameObject.Find(rest);
                if (target == null)
                {
                    Console.WriteLine("click: no active object named " + rest);
                }
                else if (!UICamera.Tap(target))
                {
                    Console.WriteLine("click: " + rest + " is switched off");
                }
                break;
            case "key":
                string[] key = rest.Split(' ');
                KeyCode code;
                float seconds = 0f;
                if (!Enum.TryParse(key[0], true, out code) || !Enum.IsDefined(typeof(KeyCode), code) || (key.Length > 1 && !float.TryParse(key[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)))
                {
                    goto default;
                }
                Host.PressKey(code, seconds);
                break;
            case "type":
                Host.TypeText(rest + "\n");
                break;
            case "pause":
            case "resume":
                Host.ApplicationPause(words[0] == "pause");
                break;
            case "screen":
                foreach (UIWidget widget in UnityEngine.Object.FindObjectsOfType<UIWidget>())
                {
                    UILabel label = widget as UILabel;
                    UISprite sprite = widget as UISprite;
                    if (widget.enabled && (label != null || sprite != null))
                    {
                        Console.WriteLine(label != null ? label.text : sprite.spriteName);
                    }
                }
                // the 3D view: each car shown by an enabled camera (its layer in the camera's culling mask)
                foreach (CarModel car in UnityEngine.Object.FindObjectsOfType<CarModel>())
                {
                    if (car.Render && Array.Exists(UnityEngine.Object.FindObjectsOfType<Camera>(), c => c.enabled && (c.cullingMask & (1 << car.gameObject.layer)) != 0))
                    {
                        Console.WriteLine("car " + car.name);
                    }
                }
                break;
            case "wait":
                float wait;
                if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out wait))
                {
                    goto default;
                }
                // unscaled: a wait ends in a paused game too
                s_waitUntil = Time.realtimeSinceStartup + wait;
                break;
            default:
                Console.WriteLine("unknown device line: " + line);
                break;
        }
    }
}
