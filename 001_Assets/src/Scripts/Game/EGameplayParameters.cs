using Master.Operations;

// Keys of the sector data in a racer's user properties: byte keys, as UserState reads them (EUserProperties).
public static class EGameplayParameters
{
	public const byte Sector = (byte)UserProperties.CurrentSector;
	public const byte SectorTime = (byte)UserProperties.LastCompletedSectorTime;
}
