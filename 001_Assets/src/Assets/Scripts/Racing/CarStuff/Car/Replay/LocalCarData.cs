/*
 * A property bag for ILocalPacketData holding one car's track progress, lap times, race position
 * and state flags, with no logic.
 */
using MF1ServerOperations.Shared.Race;

public class LocalCarData : ILocalPacketData
{
	public float NormalisedTrackPosition { get; set; }

	public bool SlipstreamValue { get; set; }

	public byte RacePosition { get; set; }

	public int CurrentLapTime { get; set; }

	public short CurrentLap { get; set; }

	public int FastestLap { get; set; }

	public int[] LapTimes { get; set; }

	public bool IsServerForce { get; set; }

	public bool HasFastestLapInSession { get; set; }

	public int CarStateFlags { get; set; }
}
