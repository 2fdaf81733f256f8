/*
 * Implements INetworkHandler for ghost races with no server behind it: it reports itself as
 * connected, derives timestamps from Unity's Time.time, and marks operations and packages
 * successful without sending them. The SendFake methods raise the matching events at once on the
 * calling thread, so the data GhostRaceLogic produces each frame reaches subscribers as if it had
 * been received. GhostRaceState is the race state for this mode. It builds its car list from asset
 * bundle proxies in the scene, applies lap count and track changes locally, and routes property
 * requests to the attached GhostRaceLogic. Its three request methods each return a successful
 * result.
 */
using static MF1ServerOperations.InRaceEvent;
using MF1ServerOperations.Shared.Race;
using Master.Operations;
using Master.Shared;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MicroF1.GameData;

public class GhostRaceNetworkHandler : IDisposable, INetworkHandler
{
	public GhostRaceNetworkHandler()
	{
	}

	public LobbyState ConnectedToLobby
	{
		get { throw new NotImplementedException(); }
	}

	public NetworkHandlerState State
	{
		get { return NetworkHandlerState.Connected; }
	}

	public int Timestamp 
	{
		get 
		{
			// Milliseconds since the game started; for example, Time.time 12.345 gives 12345.
			return (int)(Time.time * 1000);
		}	
	}
	
	public event Action<Hashtable> RacePropertiesChanged;

	public event Action<UserState, Hashtable, Hashtable> UserPropertiesChanged;

	public event Action<Hashtable> PositionUpdateReceived;

	public event Action<GhostRacePacketReplacement> PositionUpdateReceivedReplacement;

	public event Action OnConnected;
	
	public event Action<UserState, InRaceEventFlags> UserInRaceFlagsChanged;

	public void Connect(string GameID, string ServerAddess)
	{
	}

	public void Disconnect()
	{
	}

	public void SendUpdatedRaceState(Hashtable props)
	{
		throw new NotImplementedException();
	}

	public void UpdateUserStates()
	{

	}

	/// <summary>
	/// Nothing is sent; the operation is marked successful at once, so callers read success
	/// straight away.
	/// </summary>
	public void SendOperation(MF1ServerOperations.GameOperationEx operation)
	{
		operation.State = OperationState.ServiceSuccessful;
		operation.ErrorCode = 0;
	}

	public void SendPackage(MF1ServerOperations.GamePackageEx package)
	{
		package.State = OperationState.ServiceSuccessful;
		
		package.ErrorCode = 0;
	}

	public void GameLoaded()
	{

	}

	public void Dispose()
	{
	}

	/// <summary>
	/// Hashtable position data goes to PositionUpdateReceived, while the packet overload below goes
	/// to PositionUpdateReceivedReplacement.
	/// </summary>
	public void SendFakePositionUpdateData(Hashtable data)
	{		
		InvokePositionUpdateReceived(data);
	}

	public void SendFakePositionUpdate(GhostRacePacketReplacement data)
	{
		InvokePositionUpdateReceived(data);
	}

	public void SendFakeUserPropertiesUpdateData(UserState user, Hashtable props, Hashtable raceStateProps)
	{
		InvokeUserPropertiesChanged(user, props, raceStateProps);
	}

	public void SendFakeRacePropertiesUpdateData(Hashtable props)
	{
		InvokeRacePropertiesChanged(props);
	}

	public void SendFakeUserInRaceEvent(UserState user, InRaceEventFlags eventFlags)
	{
		InvokeUserInRaceEventReceived(user, eventFlags);
	}

	/// <summary>
	/// With no subscribers the data is dropped without error; the other Invoke methods follow the
	/// same rule.
	/// </summary>
	protected void InvokePositionUpdateReceived(Hashtable props)
	{
		if (PositionUpdateReceived != null) PositionUpdateReceived(props);
	}

	protected void InvokePositionUpdateReceived(GhostRacePacketReplacement data)
	{
		if (PositionUpdateReceivedReplacement != null) PositionUpdateReceivedReplacement(data);
	}

	protected void InvokeUserPropertiesChanged(UserState user, Hashtable userProps, Hashtable raceStateProps)
	{
		if (UserPropertiesChanged != null) UserPropertiesChanged(user, userProps, raceStateProps);
	}

	protected void InvokeRacePropertiesChanged(Hashtable props)
	{
		if (RacePropertiesChanged != null) RacePropertiesChanged(props);
	}

	protected void InvokeUserInRaceEventReceived(UserState user, InRaceEventFlags eventFlags)
	{
		if (UserInRaceFlagsChanged != null) UserInRaceFlagsChanged(user, eventFlags);
	}
}

public class GhostRaceState : SimpleRaceState
{
	public GhostRaceState() :
		base(true)
	{ }

	List<CarProxy> m_ghostAvailableCars;
	GhostRaceLogic m_serverLogic;

	public override bool RequiresMultiplayer
	{
		get { return true; }
	}

	public override RaceStateType RaceStateType
	{
		get { return RaceStateType.GhostRace; }
	}

	/// <summary>
	/// False until SetGhostRaceLogic attaches a logic instance.
	/// </summary>
	public bool ShowWaitingForPlayers
	{
		get
		{
			if (m_serverLogic!=null)
			{
				return m_serverLogic.ShowWaitingForPlayers;
			}
			else
			{
				return false;
			}
		}
	}

	public override List<CarProxy> AvailableCars
	{
		get
		{
			// Built on first read and then cached, so bundles added to the scene later are not
			// picked up.
			if (m_ghostAvailableCars == null)
			{
				m_ghostAvailableCars = GetAllAvailableCars();
			}

			return m_ghostAvailableCars;
		}
	}

	public void SetGhostRaceLogic(GhostRaceLogic serverLogic)
	{
	    m_serverLogic = serverLogic;
	}

	/// <summary>
	/// Makes one proxy per AssetBundleProxy under the object tagged CarBundleProxies, with 1-based
	/// IDs in child order; for example, three bundles give CarIDs 1, 2 and 3, each with one
	/// available. With no tagged object it asserts and returns an empty list.
	/// </summary>
	public List<CarProxy> GetAllAvailableCars()
	{
		List<CarProxy> carProxies = new List<CarProxy>();

		GameObject carBundles = GameObject.FindGameObjectWithTag("CarBundleProxies");
		DebugUtils.Assert(carBundles != null, "No Car Proxy bundles found in scene!");
		if (carBundles == null)
		{
			return carProxies;
		}
		
		AssetBundleProxy[] bundles = carBundles.GetComponentsInChildren<AssetBundleProxy>();
		
		for (int i = 0; i < bundles.Length; i++)
		{
			CarProxy carProxy = new CarProxy();
			carProxy.CarID = i + 1;
			carProxy.BundlePath = bundles[i].SceneData.Path;
			carProxy.PrefabName = bundles[i].SceneData.PrefabName;
			carProxy.DisplayName = bundles[i].SceneData.Title;
			carProxy.NumAvailable = 1;
			carProxies.Add(carProxy);
		}

		return carProxies;
	}

	public override MF1ServerOperations.GameOperationResult RequestSetLapCount(int lapCount)
	{
		// Only sets the value locally. GhostRaceLogic sizes each racer's lap time array from it in
		// Setup and Reset, so it needs to be set before those run.
		LapCount = lapCount;

		return new MF1ServerOperations.GameOperations.SetPropertiesOperationEx()
		{
			ErrorCode = (short)0,
			State = Master.Operations.OperationState.ServiceSuccessful
		};
	}

	public override MF1ServerOperations.GameOperationResult RequestSetTrackID(int trackID)
	{
		TrackID = trackID;

		return new MF1ServerOperations.GameOperations.SetPropertiesOperationEx()
		{
			ErrorCode = (short)0,
			State = Master.Operations.OperationState.ServiceSuccessful
		};
	}

	/// <summary>
	/// Applies to actor 1, the local racer, and reports success even when no logic is attached and
	/// the change is dropped. The value reaches listeners with the local racer's next flagged
	/// property send.
	/// </summary>
	public override MF1ServerOperations.GameOperationResult RequestSetProperty(Master.Operations.UserProperties key, object value)
	{
		if (m_serverLogic != null)
		{
			m_serverLogic.SetUserProperty(1, key, value);
		}

		return new MF1ServerOperations.GameOperations.SetPropertiesOperationEx()
		{
			ErrorCode = (short)0,
			State = Master.Operations.OperationState.ServiceSuccessful
		};
	}
}
