/*
 * Offline INetworkHandler for the ghost viewer: it reports itself connected, takes timestamps from
 * the local tick counter, marks operations and packages as successful without sending anything,
 * and lets SendFakePositionUpdateData push a position hashtable straight to PositionUpdateReceived
 * subscribers.
 */
using System;
using System.Collections;

using Master.Operations;
using MF1ServerOperations;
using static MF1ServerOperations.InRaceEvent;

using MF1ServerOperations.Shared.Race;

public class GhostViewerNetworkHandler : IDisposable, INetworkHandler
{
    public GhostViewerNetworkHandler()
    {

    }

    public LobbyState ConnectedToLobby
    {
        get { throw new NotImplementedException(); }
    }

    public NetworkHandlerState State
    {
        // Always Connected, so connection checks pass even though Connect does nothing.
        get { return NetworkHandlerState.Connected; }
    }

    public int Timestamp
    {
        // Milliseconds since system start; Environment.TickCount wraps to negative after about
        // 24.9 days.
        get { return Environment.TickCount; }
    }

    public void Connect(string GameID, string ServerAddess) 
    {
    }

    public void Disconnect()
    {
    }

    public void SendUpdatedRaceState(System.Collections.Hashtable props)
    {
        throw new NotImplementedException();
    }

    public void UpdateUserStates() 
    {
    }

    public void SendOperation(GameOperationEx operation)
    {
        // Success is recorded at once and nothing leaves the machine, so code checking the
        // operation's State sees it complete immediately; SendPackage does the same for packages.
        operation.State = OperationState.ServiceSuccessful;
        operation.ErrorCode = 0;
    }

    public void SendPackage(GamePackageEx package)
    {
        package.State = OperationState.ServiceSuccessful;
        package.ErrorCode = 0;
    }

    public void GameLoaded()
    {
        throw new System.NotImplementedException();
    }

    // Events

    public event System.Action<System.Collections.Hashtable> RacePropertiesChanged;

    public event System.Action<UserState, System.Collections.Hashtable, System.Collections.Hashtable> UserPropertiesChanged;

    public event System.Action<System.Collections.Hashtable> PositionUpdateReceived;

    public event System.Action<GhostRacePacketReplacement> PositionUpdateReceivedReplacement;

    public event System.Action OnConnected;

    public event Action<UserState, InRaceEventFlags> UserInRaceFlagsChanged;

	// IDisposable
    public void Dispose()
    {
        throw new System.NotImplementedException();
    }

    public void SendFakePositionUpdateData(Hashtable data)
    {
        // Lets local code inject position data as if it had been received; with no subscribers
        // nothing happens.
        InvokePositionUpdateReceived(data);
    }

    protected void InvokePositionUpdateReceived(Hashtable props) 
    {
        if (PositionUpdateReceived != null)
        {
            PositionUpdateReceived(props);
        }
    }

    protected void InvokeUserPropertiesChanged(UserState user, Hashtable userProps, Hashtable raceStateProps)
    {
        if (UserPropertiesChanged != null)
        {
            UserPropertiesChanged(user, userProps, raceStateProps);
        }
    }
}
