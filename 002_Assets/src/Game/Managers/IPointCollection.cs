using System.Collections.Generic;

namespace HSMEditor
{
	public interface IPointCollection
	{
		List<ConnectionPoint> EntryPoints { get; }

		List<ConnectionPoint> ExitPoints { get; }
	}
}
