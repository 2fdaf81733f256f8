using System.Collections.Generic;
using MF1ServerOperations.Shared.Race;

/// <summary>
/// This class should replace the packet traffic from the server for Ghost racing purpses
/// </summary>
public class GhostRacePacketReplacement
{
	/// <summary>
	/// Car data filled in place of server packets during ghost races.
	/// </summary>
	public LocalCarData LocalCarData = new LocalCarData();
	public List<NormalCarData> RemoteCarData = new List<NormalCarData>();
}
