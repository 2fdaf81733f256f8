namespace MF1ServerOperations.Shared.Race
{
    /// <summary>
    /// The local car's race data as LocalCarPacket carries it.
    /// </summary>
    public interface ILocalPacketData
    {
        float NormalisedTrackPosition { get; set; }
        bool SlipstreamValue { get; set; }
        byte RacePosition { get; set; }
        int CurrentLapTime { get; set; }
        short CurrentLap { get; set; }
        int FastestLap { get; set; }
        int[] LapTimes { get; set; }
        bool IsServerForce { get; set; }
        bool HasFastestLapInSession { get; set; }
        int CarStateFlags { get; set; }
    }
}
