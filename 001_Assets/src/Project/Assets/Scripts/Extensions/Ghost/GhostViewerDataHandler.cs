using System.Collections.Generic;
using UnityEngine;

using Master.Shared;

/// <summary>
/// The ghost viewer's ghosts: each ghost file read from the command line, logged with its laps when added, and played
/// back on one clock once the scene is loaded, its frames queued to its car as a remote car's updates.
/// </summary>
public class GhostViewerDataHandler : MonoBehaviour
{
    public class Ghost
    {
        public int ActorNumber { get; set; }
        public UserState User { get; set; }
        public GhostMetaData MetaData { get; set; }
        public List<GhostFrameData> Frames { get; set; }
    }

    private List<Ghost> m_ghosts = new List<Ghost>();
    private GhostViewerClock m_clock = new GhostViewerClock();
    private int m_lastFrameTime;
    private string m_trackName;

    public List<Ghost> Ghosts
    {
        get { return m_ghosts; }
    }

    public bool ShowTrimmingGUI { get; set; }

    public GhostViewerNetworkHandler NetworkHandler { get; set; }

    public void AddGhostData(List<GhostFrameData> frames, GhostMetaData metaData)
    {
        // played from time 0, as the race plays a ghost
        int firstFrameTime = GhostRacer.GetFirstFrameTime(frames);
        foreach (GhostFrameData frame in frames)
        {
            frame.Time -= firstFrameTime;
        }
        m_lastFrameTime = Mathf.Max(m_lastFrameTime, GhostRacer.GetLastFrameTime(frames));

        // its laps: each time it crosses the line after the start, as GetGhostInfoString finds them
        int laps = 0;
        int nextFrame;
        GhostRacer.FindTimeAtPositionFromData(frames, 0.0f, out nextFrame, 0);
        while (GhostRacer.FindTimeAtPositionFromData(frames, 0.0f, out nextFrame, nextFrame) > 0)
        {
            laps++;
        }

        Ghost ghost = new Ghost { ActorNumber = m_ghosts.Count + 2, MetaData = metaData, Frames = frames };
        m_ghosts.Add(ghost);
        Debug.Log(string.Format("Ghost {0} ({1}, track {2}, {3} frames):\n{4}", ghost.ActorNumber, metaData.GamerTag, metaData.TrackID, frames.Count,
            GhostRacer.GetGhostInfoString(frames, 0.0f, 0.0f, Mathf.Max(laps, 1))));
    }

    public void SetMetadata(string trackName)
    {
        m_trackName = trackName;
    }

    public void SceneLoaded()
    {
        Debug.Log(string.Format("Ghost viewer: {0} ghosts on {1}", m_ghosts.Count, m_trackName));
        m_clock.Start();
    }

    private void Update()
    {
        if (!m_clock.IsRunning)
        {
            return;
        }

        m_clock.Update(m_lastFrameTime);
        foreach (Ghost ghost in m_ghosts)
        {
            GhostFrameData frame = GhostRacer.GetFrameAtTime(m_clock.CurrentTime, ghost.Frames, m_clock.ClockFactor, true);
            NormalCarData update = new NormalCarData();
            update.Timestamp = NetworkHandler.Timestamp;
            update.PosX = frame.PosX;
            update.PosY = frame.PosY;
            update.PosZ = frame.PosZ;
            update.RotX = frame.RotX;
            update.RotY = frame.RotY;
            update.RotZ = frame.RotZ;
            update.RotW = frame.RotW;
            update.VelX = frame.VelX;
            update.VelY = frame.VelY;
            update.VelZ = frame.VelZ;
            update.NormalisedTrackPosition = frame.NormalisedTrackPosition;
            ghost.User.CarStateUpdateQueue.Enqueue(update);
        }
    }

    private void OnGUI()
    {
        if (ShowTrimmingGUI)
        {
            foreach (Ghost ghost in m_ghosts)
            {
                GUILayout.Label(string.Format("Ghost {0}: trim {1} - {2} ms at {3} ms", ghost.ActorNumber, ghost.MetaData.TrimStart, ghost.MetaData.TrimEnd, m_clock.CurrentTime));
            }
        }
    }
}
