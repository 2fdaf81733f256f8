/// <summary>
/// Immutable link from a source exit point to an entry point on a destination state;
/// DestinationPriority reads that state's UpdatePriority on each access.
/// </summary>
public class HSMRuntimeLink
{
	public HSMRuntimeLink(int sourcePoint, int destinationPoint, HSMState destinationEntity)
	{
		SourcePoint = sourcePoint;
		DestinationPoint = destinationPoint;
		DestinationEntity = destinationEntity;
	}

	public int SourcePoint { get; private set; }

	public int DestinationPoint { get; private set; }

	public HSMState DestinationEntity { get; private set; }

	public int DestinationPriority
	{
		get
		{
			return DestinationEntity.UpdatePriority;
		}
	}
}
