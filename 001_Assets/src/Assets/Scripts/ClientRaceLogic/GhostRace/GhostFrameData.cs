using System;

/// <summary>
/// One recorded frame of a ghost run: time (ms), pose, velocity and track position. Ghost files hold a list of these.
/// </summary>
[Serializable]
public class GhostFrameData
{
    public int Time;
    public float PosX;
    public float PosY;
    public float PosZ;
    public float RotX;
    public float RotY;
    public float RotZ;
    public float RotW;
    public float VelX;
    public float VelY;
    public float VelZ;
    public float NormalisedTrackPosition;

    public object Clone()
    {
        return MemberwiseClone();
    }
}
