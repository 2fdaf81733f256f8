namespace HSMEditor
{
	// the owner of connection points (a state block or a child reference)
	public interface IPointPositionHolder
	{
	}
}
