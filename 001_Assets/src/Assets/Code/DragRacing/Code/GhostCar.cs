/*
 * Records a target transform's position and rotation at intervals through each lap and replays the
 * fastest lap as a ghost. Update moves from Setup to Waiting on the first frame; StartRace
 * switches to Racing, after which snapshots are taken and the best lap is played back against the
 * time since m_lapStart. StartLap closes the previous lap, keeps its recording as the best when it
 * is faster, can write that recording to a text file, and starts a fresh recording. Position
 * between snapshots follows a Catmull-Rom Hermite curve, and rotation is interpolated through
 * MathUtils using the neighbouring snapshots.
 */
using UnityEngine;

using System.Collections.Generic;
using System;
using System.IO;

public class GhostCar : MonoBehaviour
{
    public Transform RecordTarget
    {
        get { return m_recordTarget; }
        set { m_recordTarget = value; }
    }

    public TextAsset GhostCarData
    {
        get { return m_ghostCarData; }
        set { m_ghostCarData = value; }
    }

    public bool SaveNext
    {
        get { return m_saveNext; }
        set { m_saveNext = value; }
    }

    public bool Visible
    {
        get { return m_visible; }
        set
        {
            m_visible = value;

            // Toggles every child MeshRenderer, so the ghost hides or shows as a whole.
            foreach (MeshRenderer rend in GetComponentsInChildren<MeshRenderer>())
            {
                rend.enabled = m_visible;
            }
        }
    }

    /// <summary>
    /// One recorded pose with its lap time. Properties are set only by the constructors.
    /// </summary>
    private class GhostNode
    {
        public GhostNode(Vector3 p, Quaternion q, float t) 
        {
            Point = p;
            Rotation = q;
            Time = t;
        }

        public GhostNode(GhostNode o)
        {
            Point = o.Point;
            Rotation = o.Rotation;
            Time = o.Time;
        }

        public Vector3 Point
        {
            get;
            private set;
        }

        public Quaternion Rotation
        {
            get;
            private set;
        }

        public float Time
        {
            get;
            private set;
        }
    }

    [SerializeField] private Transform m_recordTarget;
    [SerializeField] private TextAsset m_ghostCarData;

    [SerializeField] private bool m_saveNext;

    /// <summary>
    /// Seconds between snapshots. The Setup state resets it to 1.
    /// </summary>
    [SerializeField] private float m_snapInterval = 1.0f;

    /// <summary>
    /// m_ghostRecord is the lap in progress. m_ghostBest is the fastest lap, padded with a
    /// duplicated first and last node.
    /// </summary>
    private List<GhostNode> m_ghostRecord;
    private List<GhostNode> m_ghostBest;

    /// <summary>
    /// Where the playback search resumes. It stays at least 1, so the node before it always exists.
    /// </summary>
    private int m_playIndex = 1;

    private float m_snapNext;

    private float m_lapStart;
    private float m_lapBest;

    /// <summary>
    /// Recording stops after 600 seconds of lap time.
    /// </summary>
    private float m_maxLapTime = 600.0f;

    private enum GhostCarState
    {
        Setup,
        Waiting,
        Racing,
    }

    private GhostCarState m_currentState;

    private bool m_visible;

    /// <summary>
    /// Requires a TextAsset to be assigned, then reads the fixed file path. The first line is the
    /// best lap time; each following line holds position x, y, z, rotation x, y, z, w and time.
    /// </summary>
    private void LoadGhostData()
    {
        if (m_ghostCarData == null)
        {
            return;
        }

        StreamReader sr = new StreamReader("./GhostCarTest.txt");
        string textFile = sr.ReadToEnd();

        StringReader gcfile = new StringReader(textFile);

        string line = gcfile.ReadLine();
        if (line == null)
        {
            return;
        }

        // float.Parse throws on text it cannot read as a number.
        m_lapBest = float.Parse(line);
        m_ghostBest = new List<GhostNode>();

        line = gcfile.ReadLine();
        while (line != null)
        {
            char[] charsToTrim = { ',' };
            string[] values = line.Split(charsToTrim);
            // Lines without exactly eight values are skipped.
            if (values.Length == 8)
            {
                Vector3 p = new Vector3(float.Parse(values[0]), float.Parse(values[1]), float.Parse(values[2]));
                Quaternion q = new Quaternion(float.Parse(values[3]), float.Parse(values[4]), float.Parse(values[5]), float.Parse(values[6]));
                float t = float.Parse(values[7]);

                m_ghostBest.Add(new GhostNode(p,q,t));

            }

            line = gcfile.ReadLine();
        }
    }

    /// <summary>
    /// Writes the padded best list, so a reload gets the same duplicated end nodes.
    /// </summary>
    private void SaveGhostData(float time)
    {
        if (m_ghostBest == null)
        {
            return;
        }

        TextWriter tw = new StreamWriter("./GhostCarTest.txt");
        // The header is the time passed in by the caller.
        tw.WriteLine(time);
        foreach (GhostNode n in m_ghostBest)
        {
            tw.WriteLine(string.Format("{0},{1},{2},{3},{4},{5},{6},{7}", n.Point.x, n.Point.y, n.Point.z, n.Rotation.x, n.Rotation.y, n.Rotation.z, n.Rotation.w, n.Time));
        }
        tw.Close();
    }

    public void StartLap(float time)
    {

        // Do something with the last lap's ghost cars data...
        if (time > 0)
        {
            // Save this cars position if it beat our best time...
            if (m_lapBest == 0 || time < m_lapBest)
            {
                // m_lapBest of 0 means no best lap yet, so the first completed lap always becomes
                // the best.
                m_lapBest = time;

                // A final snapshot at the exact lap time makes the recording end at the finish.
                SnapShot(time);

                // A new list holding the same nodes, so the next lap's fresh recording cannot
                // alter it.
                m_ghostBest = new List<GhostNode>(m_ghostRecord);

                if (m_ghostBest != null)
                {
                    // Duplicating both ends gives the first and last segments the outer neighbours
                    // the curve needs. For example, A, B, C becomes A, A, B, C, C.
                    m_ghostBest.Insert(0, m_ghostBest[0]);
                    m_ghostBest.Add(m_ghostBest[m_ghostBest.Count - 1]);
                }                
            }
        }

        // A one-shot request: it writes the current best recording with this call's time and then
        // clears itself.
        if (m_saveNext)
        {
            SaveGhostData(time);
            m_saveNext = false;
        }


        // Clear out the list and record our start state...
        m_ghostRecord = new List<GhostNode>();

        // Every recording starts with a pose at time 0.
        SnapShot(0);

        // Playback restarts from the beginning of the best lap.
        m_playIndex = 1;

        m_lapStart = Time.time;

        Visible = true;
    }

    private void Awake()
    {
        m_currentState = GhostCarState.Setup;

        // Hidden until StartRace or StartLap shows it.
        Visible = false;
    }

    public void StartRace()
    {
        // Shown only when a best lap exists to replay.
        m_lapStart = Time.time;
        if (m_ghostBest != null)
        {
            Visible = true;
        }
        m_currentState = GhostCarState.Racing;
    }

    // Update is called once per frame
    void Update()
    {
        switch (m_currentState)
        {
            case GhostCarState.Setup:
                // Runs only on the first frame, clearing the recording and the best time before
                // waiting for StartRace.
                m_ghostRecord = new List<GhostNode>();
                m_lapBest = 0;

                // begin playing back...
                m_playIndex = 1;

                m_snapInterval = 1.0f;

                m_currentState = GhostCarState.Waiting;
                break;
            case GhostCarState.Waiting:
                break;
            case GhostCarState.Racing:

                // Lap-relative time, used for both recording and playback.
                float time = Time.time - m_lapStart;

                // Takes a snapshot once the next one is due, but never past the maximum lap time.
                if (time >= m_snapNext && time < m_maxLapTime)
                {
                    SnapShot(time);
                }

                if (m_ghostBest != null)
                {
                    // Finds the first node later than now. With i at least 2, the segment start i
                    // - 1 is at least 1; with i below Count - 1, index start + 2 stays in range.
                    // For example, Count 10 allows i up to 8, using nodes 6 to 9.
                    for (int i = m_playIndex; i < m_ghostBest.Count - 1; i++)
                    {
                        if (m_ghostBest[i].Time > time && i >= 2)
                        {
                            m_playIndex = i - 1;
                            // For example, nodes at 2.0 and 3.0 with a time of 2.25 give t = 0.25.
                            // When both nodes share a time the division can give NaN, which the
                            // check below skips.
                            float t = (time - m_ghostBest[m_playIndex].Time) / (m_ghostBest[m_playIndex + 1].Time - m_ghostBest[m_playIndex].Time);

                            // ease the t value so the snapshops look smooth
                            t = MathUtils.Ease(t, 0f, 1f);

                            if (float.IsNaN(t) == false)
                            {
                                // If no later node is found, the ghost keeps its last pose.
                                transform.position = GetGhostPosition(m_playIndex, t);
                                transform.rotation = GetGhostRotation(m_playIndex, t);
                            }
                            break;
                        }

                    }
                }
                break;
        }

    }

    private void SnapShot(float lapTime)
    {
        // Snapshots need both a target and an active list. m_snapNext advances only when a
        // snapshot is actually taken.
        if (m_recordTarget && m_ghostRecord != null)
        {
            Transform t = m_recordTarget.transform;
            m_ghostRecord.Add(new GhostNode(t.position, t.rotation, lapTime));

            m_snapNext = lapTime + m_snapInterval;
        }
    }

    /// <summary>
    /// Cubic Hermite between P1 and P2, with tangents set to half the span of each point's
    /// neighbours. At t = 0 the blends give P1, and at t = 1 they give P2.
    /// </summary>
    private Vector3 GetGhostPosition(int idxFirstPoint, float t)
    {
        // Squared t
        float t2 = t * t;

        // Cubed t
        float t3 = t2 * t;

        Vector3 P0 = m_ghostBest[idxFirstPoint - 1].Point;
        Vector3 P1 = m_ghostBest[idxFirstPoint].Point;
        Vector3 P2 = m_ghostBest[idxFirstPoint + 1].Point;
        Vector3 P3 = m_ghostBest[idxFirstPoint + 2].Point;

        float tension = 0.5f;
        Vector3 T1 = tension * (P2 - P0);
        Vector3 T2 = tension * (P3 - P1);

        float Blend1 = 2 * t3 - 3 * t2 + 1;
        float Blend2 = -2 * t3 + 3 * t2;
        float Blend3 = t3 - 2 * t2 + t;
        float Blend4 = t3 - t2;

        return Blend1 * P1 + 
                Blend2 * P2 + 
                Blend3 * T1 + 
                Blend4 * T2;
    }


    /// <summary>
    /// Interpolates between q1 and q2 at t, with control rotations built from each one's
    /// neighbours, using the same four indices as GetGhostPosition.
    /// </summary>
    private Quaternion GetGhostRotation(int idxFirstPoint, float t)
    {
        Quaternion q0 = m_ghostBest[idxFirstPoint - 1].Rotation;
        Quaternion q1 = m_ghostBest[idxFirstPoint].Rotation;
        Quaternion q2 = m_ghostBest[idxFirstPoint + 1].Rotation;
        Quaternion q3 = m_ghostBest[idxFirstPoint + 2].Rotation;

        Quaternion a1 = MathUtils.GetSquadIntermediate(q0, q1, q2);
        Quaternion b2 = MathUtils.GetSquadIntermediate(q1, q2, q3);

        return MathUtils.GetQuatSquad(t, q1, q2, a1, b2);
    }
}
