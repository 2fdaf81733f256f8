using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: opens scene 0 and runs the frame loop at a fixed step until Application.Quit or --frames N.
/// Stands in for the device: lines on standard input (click, key, touch, tilt, type, wait, screen) reach the game.
/// </summary>
public static class Program
{
    private static float s_waitUntil;
    private static List<Vector2[]> s_fingers = new List<Vector2[]>();
    private static int s_touchFrame;
    private static int s_touchFrames;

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
            Fingers();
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
                if (EtceteraAndroid.TapAlertButton(rest))
                {
                    break; // a button of the open alert (`Etcetera alert: ... [Ok] [Cancel]`) took the tap
                }
                GameObject target = GameObject.Find(rest);
                if (target == null)
                {
                    Console.WriteLine("click: no active object named " + rest);
                }
                else if (!UICamera.Tap(target))
                {
                    Console.WriteLine("click: " + rest + (UICamera.IsCovered(target) ? " is behind a dialog" : " is switched off"));
                }
                break;
            case "key":
                string[] key = rest.Split(' ');
                KeyCode code;
                float seconds = 0f;
                if (!Enum.TryParse(key[0], true, out code) || !Enum.IsDefined(typeof(KeyCode), code) || (key.Length > 1 && !Number(key[1], out seconds)))
                {
                    goto default;
                }
                Host.PressKey(code, seconds);
                break;
            case "touch":
                if (!Touch(rest))
                {
                    goto default;
                }
                break;
            case "tilt":
                string[] rate = rest.Split(' ');
                float x = 0f, y = 0f, z = 0f;
                if (rate.Length != 3 || !Number(rate[0], out x) || !Number(rate[1], out y) || !Number(rate[2], out z))
                {
                    goto default;
                }
                Host.Tilt(new Vector3(x, y, z));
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
                // what OnGUI drew (GUI/GUILayout labels)
                foreach (string text in Host.GUIText)
                {
                    Console.WriteLine(text);
                }
                // the 3D view: each car shown by an enabled camera (its layer in the camera's culling mask)
                foreach (CarModel car in UnityEngine.Object.FindObjectsOfType<CarModel>())
                {
                    Camera shown = Array.Find(UnityEngine.Object.FindObjectsOfType<Camera>(), c => c.enabled && (c.cullingMask & (1 << car.gameObject.layer)) != 0);
                    if (car.Render && shown != null)
                    {
                        // its heading and the camera's field of view, in degrees
                        Console.WriteLine("car " + car.name + " facing " + (int)Math.Round(car.transform.eulerAngles.y) + ", field of view " + (int)Math.Round(shown.fieldOfView));
                    }
                }
                break;
            case "wait":
                float wait;
                if (!Number(rest, out wait))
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

    // touch X,Y [X2,Y2] [& X,Y [X2,Y2]] [seconds]: each finger goes down at X,Y (and moves to X2,Y2) over the seconds
    private static bool Touch(string rest)
    {
        List<string> words = new List<string>(rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
        float seconds = 0f;
        if (words.Count > 0 && !words[words.Count - 1].Contains(","))
        {
            if (!Number(words[words.Count - 1], out seconds))
            {
                return false;
            }
            words.RemoveAt(words.Count - 1);
        }
        List<Vector2[]> fingers = new List<Vector2[]>();
        foreach (string finger in string.Join(" ", words).Split('&'))
        {
            string[] points = finger.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (points.Length == 0 || points.Length > 2)
            {
                return false;
            }
            Vector2[] path = new Vector2[2];
            for (int i = 0; i < 2; i++)
            {
                string[] xy = points[Math.Min(i, points.Length - 1)].Split(',');
                float x, y;
                if (xy.Length != 2 || !Number(xy[0], out x) || !Number(xy[1], out y))
                {
                    return false;
                }
                path[i] = new Vector2(x, y);
            }
            fingers.Add(path);
        }
        s_fingers = fingers;
        s_touchFrame = 0;
        s_touchFrames = (int)Math.Round(seconds / Host.FrameStep);
        return true;
    }

    // one frame of the fingers: Began at the first point, Moved to the second (Stationary if it stays), Ended, then none
    private static void Fingers()
    {
        if (s_fingers.Count == 0)
        {
            return;
        }
        Touch[] touches = new Touch[s_fingers.Count];
        for (int i = 0; i < touches.Length; i++)
        {
            Vector2[] path = s_fingers[i];
            touches[i].fingerId = i;
            touches[i].tapCount = 1;
            touches[i].position = Vector2.Lerp(path[0], path[1], s_touchFrame == 0 ? 0f : Math.Min(1f, s_touchFrame / Math.Max(s_touchFrames, 1f)));
            touches[i].phase = s_touchFrame == 0 ? TouchPhase.Began : s_touchFrame > s_touchFrames ? TouchPhase.Ended : path[0] == path[1] ? TouchPhase.Stationary : TouchPhase.Moved;
        }
        if (s_touchFrame > s_touchFrames + 1)
        {
            touches = new Touch[0];
            s_fingers.Clear();
        }
        Host.Touch(touches);
        s_touchFrame++;
    }

    // a number as the device lines write it (invariant culture)
    private static bool Number(string text, out float value)
    {
        return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }
}
