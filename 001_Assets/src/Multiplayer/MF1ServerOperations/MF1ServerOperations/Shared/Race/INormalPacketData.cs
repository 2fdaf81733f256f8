namespace MF1ServerOperations.Shared.Race
{
    /// <summary>
    /// A remote car's state as NormalCarPacket and SmallCarPacket carry it.
    /// </summary>
    public interface INormalPacketData
    {
        float PosX { get; set; }
        float PosY { get; set; }
        float PosZ { get; set; }
        float RotX { get; set; }
        float RotY { get; set; }
        float RotZ { get; set; }
        float RotW { get; set; }
        float VelX { get; set; }
        float VelY { get; set; }
        float VelZ { get; set; }
        float AngularVelX { get; set; }
        float AngularVelY { get; set; }
        float AngularVelZ { get; set; }
        int Timestamp { get; set; }
        float NormalisedTrackPosition { get; set; }
        bool SlipstreamValue { get; set; }
        float SmoothedRPM { get; set; }
        int CurrentGear { get; set; }
        int CarStateFlags { get; set; }
        byte RacePosition { get; set; }
        int VFX { get; set; }
    }
}
