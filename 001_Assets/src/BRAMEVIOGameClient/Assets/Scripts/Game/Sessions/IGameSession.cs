using System.Collections.Generic;

// A race session: its race states, users, lap data and network handler, pumped by GameSession.
public interface IGameSession
{
	INetworkHandler NetworkHandler { get; }
	IRaceState RaceState { get; set; }
	List<IRaceState> AvailableRaceStates { get; }
	UserStateCollection Users { get; }
	LapData LapData { get; }
	int InitialNumberOfUsers { get; set; }

	void ConnectToGame(string GameID, string ServerAddress);
	void Disconnect();
	void EndSession();
	void Update();
	void FixedUpdate();
	void LateUpdate();
}
