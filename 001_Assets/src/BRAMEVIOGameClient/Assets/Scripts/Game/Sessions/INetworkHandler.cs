using System;
using System.Collections;
using MF1ServerOperations;
using static MF1ServerOperations.InRaceEvent;

// A session's link to the game server (or to the local stand-in for it): sends operations and packages, raises what comes back.
public interface INetworkHandler : IDisposable
{
	NetworkHandlerState State { get; }
	int Timestamp { get; }

	event Action<Hashtable> RacePropertiesChanged;
	event Action<UserState, Hashtable, Hashtable> UserPropertiesChanged;
	event Action<Hashtable> PositionUpdateReceived;
	event Action<GhostRacePacketReplacement> PositionUpdateReceivedReplacement;
	event Action<UserState, InRaceEventFlags> UserInRaceFlagsChanged;

	void Connect(string GameID, string ServerAddess);
	void Disconnect();
	void SendOperation(GameOperationEx operation);
	void SendPackage(GamePackageEx package);
	void UpdateUserStates();
	void GameLoaded();
}
