using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using Master.Shared;
using UnityEngine;
using Xunit;

public class GhostTests
{
    private static GhostFrameData Frame(int time, float x, float trackPosition)
    {
        return new GhostFrameData { Time = time, PosX = x, RotW = 1f, VelX = 10f, NormalisedTrackPosition = trackPosition };
    }

    [Fact]
    public void AGhostFileIsReadAsItsFramesRebasedToTimeZeroAndScaledByTheTimeScale()
    {
        // the gold ghost's file, written as GhostMetaData.ToStream and then the BinaryFormatter frames
        using (FileStream file = File.OpenRead(Path.Combine(Host.ResourcesPath, "Ghosts", "Laps", "SilverstoneGold.bytes")))
        {
            new GhostMetaData(file);
#pragma warning disable SYSLIB0011
            List<GhostFrameData> written = (List<GhostFrameData>)new BinaryFormatter().Deserialize(file);
#pragma warning restore SYSLIB0011
            GhostRacer ghost = (GhostRacer)Object.Instantiate(Resources.Load("Ghosts/SilverstoneGold"));
            ghost.LoadGhostData(2f);

            Assert.Equal("SilverstoneGold", ghost.MetaData.GamerTag);
            Assert.Equal(written.Count, ghost.FrameData.Count);
            GhostFrameData last = written[written.Count - 1];
            Assert.Equal((last.Time - written[0].Time) / 2, ghost.FrameData[written.Count - 1].Time);
            Assert.Equal(last.VelZ * 2f, ghost.FrameData[written.Count - 1].VelZ);
            Assert.Equal(last.PosX, ghost.FrameData[written.Count - 1].PosX);
        }
    }

    [Fact]
    public void AFrameBetweenTwoFramesIsInterpolatedAcrossTheStartLine()
    {
        List<GhostFrameData> frames = new List<GhostFrameData> { Frame(0, 0f, 0.98f), Frame(100, 10f, 0.02f) };

        GhostFrameData frame = GhostRacer.GetFrameAtTime(25, frames, 2f, true);

        Assert.Equal(25, frame.Time);
        Assert.Equal(2.5f, frame.PosX);
        Assert.Equal(20f, frame.VelX);
        Assert.Equal(0.99f, frame.NormalisedTrackPosition, 4);
    }

    [Fact]
    public void TheTimeAtHalfALapIsInterpolatedBetweenTheFramesAroundIt()
    {
        List<GhostFrameData> frames = new List<GhostFrameData> { Frame(0, 0f, 0.9f), Frame(1000, 0f, 0.3f), Frame(2000, 0f, 0.6f), Frame(3000, 0f, 0.9f) };
        int next;

        Assert.Equal(1666, GhostRacer.FindTimeAtPositionFromData(frames, 0.5f, out next, 0));
        Assert.Equal(2, next);
    }

    // the README's ghost viewer command, run as its own program with the device lines piped in
    private static string RunGhostViewer(string options, string lines)
    {
        string ghosts = Path.Combine(Host.ResourcesPath, "Ghosts", "Laps", "Silverstone");
        ProcessStartInfo start = new ProcessStartInfo("dotnet", string.Format("Player.dll --ghostviewer {0}Gold2Laps.bytes {0}Silver.bytes {1}", ghosts, options))
        {
            WorkingDirectory = System.AppContext.BaseDirectory, RedirectStandardInput = true, RedirectStandardOutput = true
        };
        using (Process viewer = Process.Start(start))
        {
            viewer.StandardInput.Write(lines);
            viewer.StandardInput.Close();
            string output = viewer.StandardOutput.ReadToEnd();
            viewer.WaitForExit();
            return output;
        }
    }

    [Fact]
    public void TheGhostViewerLoadsTheGhostFilesOfItsCommandLineAndLogsTheirLaps()
    {
        string output = RunGhostViewer("--frames 120", string.Empty);

        Assert.Contains("Ghost 3 (SilverstoneGold, track 1, 571 frames):\nCombined laps Time: 54889 (00:54.88)", output); // its two laps
        Assert.Contains("Lap 1 time: 28289 (00:28.28)", output);
        Assert.Contains("Lap 2 time: 26600 (00:26.60)", output);
        Assert.Contains("Ghost 2 (SilverstoneSilver, track 1, 335 frames):", output);
        Assert.Contains("Lap 1 time: 30012 (00:30.01)", output);
        Assert.Contains("Ghost viewer: 2 ghosts on Silverstone", output);
    }

    [Fact]
    public void TheGhostViewersTrimmingGUIShowsEachGhostOnTheRunningClockOnScreen()
    {
        string output = RunGhostViewer("-enableTrimming --frames 150", "wait 3\nscreen\nwait 1\nscreen\n");

        MatchCollection shown = Regex.Matches(output, @"Ghost 3: trim 0 - 0 ms at (\d+) ms");
        Assert.Equal(2, shown.Count);
        Assert.InRange(int.Parse(shown[1].Groups[1].Value) - int.Parse(shown[0].Groups[1].Value), 900, 1100);
        Assert.Contains("Ghost 2: trim 0 - 0 ms at " + shown[1].Groups[1].Value + " ms", output);
    }
}
