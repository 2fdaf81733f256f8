using System;using System.Globalization;using System.Linq;using MF1ServerOperations;using static MF1ServerOperations.InRaceEvent;using MF1ServerOperations.Shared.Race;
using System.Collections;
using System.Collections.Generic;
using MicroF1;
using MicroF1.GameData;
using Master.Operations;
using UnityEngine;

public class GameSessionImpl : IGameSession
{
	private const float c_timeToWaitForPlayersBeforeSpinner	= 0.0f;

	private const string c_resetForCornerCuttingIDString	= "id_hud_message_cutting_reset";
	private const string c_penaltyForCornerCuttingIDString	= "id_hud_message_cutting_penalty";
	private const string c_warningForCornerCuttingIDString	= "id_hud_message_cutting_warning";
	private const string c_lapInvalidatedForCornerCuttingIDString	= "id_hud_message_cutting_lap_invalidated";

	private const byte c_actorNumberPropertyKey = 22;
	
	public enum NetworkHandlerType {
		Multiplayer,
		Singleplayer,
		GhostViewer,
		GhostRace
	}

	private List<IRaceState> m_raceStates = null;
	private UserStateCollection m_users = null;
	
	private IRaceState m_raceState = null;
	
	// Network related stuffs
	private INetworkHandler m_networkHandler = null;
	
	public INetworkHandler NetworkHandler
	{
		get
		{
			return m_networkHandler;
		}
		set
		{
			m_networkHandler = value;
		}
	}
	
	private int m_nextReliableSend = Environment.TickCount;
	
	private int m_nextPositionSend = Environment.TickCount;
	private const int c_sendReliableInterval = 30;
	private const int c_sendPositionInterval = 30;
	
	
	private List<Hashtable> m_raceStateResultBuffer = new List<Hashtable>();
	
	private Hashtable m_positionUpdateBuffer;
	private GhostRacePacketReplacement m_positionUpdateBufferReplacement;
	private struct UserPropMap
	{
		public IUserState		m_userState;
		public Hashtable		m_properties;
		public Hashtable		m_raceStateProperties;
	}
	private List<UserPropMap> m_userUpdateBuffer = new List<UserPropMap>();
	
	private List<Pair<UserState, InRaceEventFlags>> m_userInRaceEventBuffer = new List<Pair<UserState, InRaceEventFlags>>();
	
	private bool m_clearUserFlags = false;
	
	// Lap data, this is only used while in SP.
	public LapData LapData{get;private set;}
	
	public int InitialNumberOfUsers	{ get; set;}
	
	public IRaceState RaceState
	{
		get
		{
			return m_raceState;
		}
		set
		{	
			m_raceState = value;
		}
	}
	
	public List<IRaceState> AvailableRaceStates
	{
		get
		{
			return m_raceStates;
		}
	}
	
	public UserStateCollection Users
	{
		get
		{
			return m_users;
		}
	}
	
	private Dictionary<UserState, ParticleEffects> m_particleEffects = new Dictionary<UserState, ParticleEffects>();
	
	public GameSessionImpl(List<IRaceState> raceStates, NetworkHandlerType networkHandlerType)
	{
		m_normalCarPacket = new NormalCarPacket();
		m_smallCarPacket = new SmallCarPacket();
		m_localCarPacket = new LocalCarPacket();
		m_localPacketData = new LocalCarData();

		m_raceStates = raceStates;
		m_users = new UserStateCollection();

		switch (networkHandlerType)
		{			
			case NetworkHandlerType.GhostViewer:
				m_networkHandler = new GhostViewerNetworkHandler();
				break;

			case NetworkHandlerType.GhostRace:
				m_networkHandler = new GhostRaceNetworkHandler();
				break;
			
			default:
				DebugUtils.Assert(string.Format("GameSession has been told to create an unknown type of network handler : {0}", networkHandlerType));
				break;
		}

		LapData = new LapData();
		
		// Register for network events
		m_networkHandler.RacePropertiesChanged += m_networkHandler_RacePropertiesChanged;
		m_networkHandler.UserPropertiesChanged += m_networkHandler_UserPropertiesChanged;
		m_networkHandler.PositionUpdateReceived += m_networkHandler_PositionUpdateReceived;
		m_networkHandler.UserInRaceFlagsChanged += m_networkHandler_UserInRaceFlagsChanged;		
		m_networkHandler.PositionUpdateReceivedReplacement += m_networkHandler_PositionUpdateReceivedReplacement;
		
	}
	
	public void Update()
	{			
		if(m_networkHandler == null || m_networkHandler.State != NetworkHandlerState.Connected)
		{
			return;
		}

		// Do we have anything updated to some user states.
		bool somethingChanged = false;
		
		int userUpdateBufferCount = m_userUpdateBuffer.Count;
		for(int i = 0; i < userUpdateBufferCount; ++i)
		{
			UserPropMap currentUpdate = m_userUpdateBuffer[i];

			if(currentUpdate.m_properties != null)
			{
				currentUpdate.m_userState.FromHashTable(currentUpdate.m_properties);				
				// Newly applied properties cancel a pending clear, so the user flags survive
				// another full send cycle.
				m_clearUserFlags = false;
			}
			
			if(currentUpdate.m_raceStateProperties != null)
			{
				bool raceStateUpdated = m_raceState.UpdateUserRaceStateProperties(currentUpdate.m_userState, currentUpdate.m_raceStateProperties);
								
				somethingChanged |= raceStateUpdated;
			}
		}
		m_userUpdateBuffer.Clear();
		
		// Process user flags updates.
		int userInRaceEventBufferCount = m_userInRaceEventBuffer.Count;
		for(int i = 0; i < userInRaceEventBufferCount; ++i)
		{
			Pair<UserState, InRaceEventFlags> currentFlag = m_userInRaceEventBuffer[i];
			currentFlag.First.HandleInRaceEvent(currentFlag.Second);
		}
		m_userInRaceEventBuffer.Clear();
		
		// Process any race state result
		if(m_raceStateResultBuffer.Count > 0)
		{
			int raceStateResultBufferCount = m_raceStateResultBuffer.Count;
			for(int i = 0; i < raceStateResultBufferCount; ++i)
			{
				Hashtable result = m_raceStateResultBuffer[i];
				m_raceState.ApplyRaceUpdate(result);
			}
			
			m_raceStateResultBuffer.Clear();
		}
		else if(somethingChanged == false)
		{
			m_raceState.SetNothingUpdated();
		}

		m_raceState.FrameUpdate(Users);
		
		// Handle the sending of data
		if(Environment.TickCount - m_nextReliableSend > 0)
		{			
			// Send any additional data
			if(m_raceState.IsDirty && m_networkHandler.State == NetworkHandlerState.Connected)
			{
				int raceStateActiveOperations = m_raceState.ActiveOperations.Count;
				for(int operationIndex = 0; operationIndex < raceStateActiveOperations; ++operationIndex)
				{
					GameOperationEx currentOperation = m_raceState.ActiveOperations[operationIndex];
					if(currentOperation.State == OperationState.WaitingToBeServiced)
					{
						m_networkHandler.SendOperation(currentOperation);
					}
				}
				m_raceState.ClearActiveOperationList();
			}
			
			m_networkHandler.UpdateUserStates();
			
			// User update flags are cleared in two steps. They are seen as set on one send tick,
			// then cleared on the next, after UpdateUserStates has run again with them still set.
			// So every change is covered by at least two UpdateUserStates calls.
			if (m_clearUserFlags == false)
			{
				if (m_users.HasUpdated || m_users.AreAnyUserUpdated())
				{
					m_clearUserFlags = true;
				}
			}
			else
			{
				// The users update flags have already been sent, so stop sending them.
				m_users.HasUpdated = false;
				foreach (UserState user in m_users)
				{
					user.HasUpdated = false;
				}
				m_clearUserFlags = false;
			}
			
			// Sends are limited to one per 30 ms. The comparison fires only once the tick is
			// strictly past this value, so the first send after construction waits at least 1 ms.
			m_nextReliableSend = Environment.TickCount + c_sendReliableInterval;
		}
	}

	public void FixedUpdate()
	{
		if(m_networkHandler == null || m_networkHandler.State != NetworkHandlerState.Connected)
		{
			return;
		}
		
		if (IsInRace)
		{
			HandleReceivedPositionUpdates();
		}
	}
	
	// Use late update for rigidbody stuffs!
	public void LateUpdate()
	{
		if(m_networkHandler == null || m_networkHandler.State != NetworkHandlerState.Connected)
		{
			return;
		}
		
		// The subtraction form keeps working when Environment.TickCount wraps past int.MaxValue:
		// with the next send due at int.MaxValue - 10 and the tick wrapped to int.MinValue + 5,
		// the difference is 16, so the send still fires.
		if (IsInRace && (Environment.TickCount - m_nextPositionSend > 0))
		{
			SendPosition();
			m_nextPositionSend = Environment.TickCount + c_sendPositionInterval;
		}
	}
	
	public bool IsInRace
	{
		get
		{
			// RollingStart counts as racing, so positions are exchanged during the rolling start.
			return ( m_raceState.State == ERaceStates.Racing
					|| m_raceState.State == ERaceStates.WaitingToFinish
					|| m_raceState.State == ERaceStates.RollingStart);
		}
	}

	public void ConnectToGame(string GameID, string ServerAddress)
	{	
		// Reconnecting while connected drops the current connection first.
		if(m_networkHandler.State == NetworkHandlerState.Connected)
		{
			DebugUtils.LogWarn("Tried to connect to a game when already connected. Saving your ass by disconnecting for you :)");
			m_networkHandler.Disconnect();
		}

		// The local user's state is reset before every connection attempt.
		m_users.LocalUser.State = EUserState.None;

		m_networkHandler.Connect(GameID, ServerAddress);
	}
	
	public void Disconnect()
	{
		if(m_networkHandler != null)
		{
			m_networkHandler.Disconnect();
		}
	}
	
	/// <summary>
	/// Handlers are detached before Dispose so no callback reaches this session afterwards. With
	/// the handler null, the update methods return early and Disconnect does nothing, but
	/// ConnectToGame would dereference null.
	/// </summary>
	public void EndSession()
	{
		if(m_networkHandler != null)
		{
			m_networkHandler.RacePropertiesChanged -= m_networkHandler_RacePropertiesChanged;
			m_networkHandler.UserPropertiesChanged -= m_networkHandler_UserPropertiesChanged;
			m_networkHandler.PositionUpdateReceived -= m_networkHandler_PositionUpdateReceived;
			m_networkHandler.UserInRaceFlagsChanged -= m_networkHandler_UserInRaceFlagsChanged;
			m_networkHandler.PositionUpdateReceivedReplacement -= m_networkHandler_PositionUpdateReceivedReplacement;
			
			m_networkHandler.Dispose();
			m_networkHandler = null;
		}
	}
	
	/// <summary>
	/// Network callbacks only buffer their data. It is applied in Update, in a fixed order: user
	/// properties, then in-race events, then race results.
	/// </summary>
	private void m_networkHandler_RacePropertiesChanged(Hashtable obj)
	{
		m_raceStateResultBuffer.Add(obj);
	}
	
	private void m_networkHandler_UserInRaceFlagsChanged(UserState user, InRaceEventFlags flags)
	{
		m_userInRaceEventBuffer.Add(new Pair<UserState, InRaceEventFlags>(){First = user, Second = flags});
	}
	
	private void m_networkHandler_UserPropertiesChanged(UserState user, Hashtable properties, Hashtable racestateProperties)
	{
		// The check applies only when properties exist and contain the actor number key. The
		// stored value must be a boxed int for the cast.
		DebugUtils.Assert(properties == null || properties.ContainsKey(c_actorNumberPropertyKey) == false || (int)properties[c_actorNumberPropertyKey] > 0, "ActorNumber must be greater than 0!");

		UserPropMap data;
		data.m_userState = user;
		data.m_properties = properties;
		data.m_raceStateProperties = racestateProperties;

		m_userUpdateBuffer.Add(data);
	}
	
	private void m_networkHandler_PositionUpdateReceived(Hashtable updateData)
	{
		// Only the latest packet is kept. A packet that arrives before FixedUpdate processes the
		// previous one replaces it.
		m_positionUpdateBuffer = updateData;
	}
	private void m_networkHandler_PositionUpdateReceivedReplacement(GhostRacePacketReplacement updateData)
	{
		m_positionUpdateBufferReplacement = updateData;
	}
	
	NormalCarPacket m_normalCarPacket = null;
	SmallCarPacket m_smallCarPacket = null;
	LocalCarPacket m_localCarPacket = null;
	LocalCarData m_localPacketData = null;
	
	void HandleReceivedPositionUpdatesOld()
	{
		List<UserState> localUserStates = m_users.GetLocalUsers();
		UserState localPlayer = localUserStates.Count > 0 ? localUserStates[0] : null;
		
		foreach(int key in m_positionUpdateBuffer.Keys) 
		{
			Hashtable carData = m_positionUpdateBuffer[key] as Hashtable;
			
			// Hashtable keys are actor numbers. Entries without a matching user are skipped.
			UserState user = m_users.FirstOrDefault(u => (u as UserState).ActorNumber == key) as UserState;
			
			if (user != null)
			{
				if (user.IsLocalUser)
				{
					m_localCarPacket.FromHashtable(carData, m_localPacketData);
				
					// Update the force update, when this flag is set 
					// our cars position is updated.
					if(m_localPacketData.IsServerForce)
					{								
						float position = m_localPacketData.NormalisedTrackPosition;
						
						// Put the car into a new position.
						user.WarpCarToNormalisedTrackPosition(position);
						user.OutgoingCarState.ClientForcedUpdate = true;
					}
					else
					{
						user.OutgoingCarState.ClientForcedUpdate = false;
					}
					
					user.UpdateSlipstreamFactor(m_localPacketData.SlipstreamValue);
					
					// Update our position
					user.Position = m_localPacketData.RacePosition;
					
					bool resetLapTimeForCornerCutting = false;
					
					// See if any corner cutting flag has just been set.
					if ((user.CarState & CarStateFlags.BeingResetForCornerCutting) == 0 && (m_localPacketData.CarStateFlags & (int)CarStateFlags.BeingResetForCornerCutting) != 0)
					{
						// We are being pushed back to the track.
						resetLapTimeForCornerCutting = true;
					}
					
					if ((user.CarState & CarStateFlags.SurfacePenaltyForCornerCutting) == 0 && (m_localPacketData.CarStateFlags & (int)CarStateFlags.SurfacePenaltyForCornerCutting) != 0)
					{
						// We have just been penalised for corner cutting and will get added some time to our lap :(
						resetLapTimeForCornerCutting = true;
					}
					
					if(resetLapTimeForCornerCutting)
					{
						// We don't need to tell the server to do this, as the server already knows about our new local
						// gubbins, but we do need to tell it that when we get to the end of the lap our time has been
						// invalidated and shouldn't get stored on the server (we've caused flags to be passed back to server).
						if (RaceState.RaceStateType == RaceStateType.CustomTimeTrial || RaceState.RaceStateType == RaceStateType.LicensedTimeTrial)
						{
							// In SP we set this locally so that when you get to the end of the lap the data will be invalidated.
							user.SessionDataPotentiallyInvalid = true;
						}
					}
					
					// Only update the car state flags that we own!
					CarStateFlags mask = CarStateFlags.KERSInUse | CarStateFlags.DRSInUse;
					user.CarState = (user.CarState & mask) | (CarStateFlags)(m_localPacketData.CarStateFlags & ~(int)mask);
					
						
					this.LapData.CurrentLap = m_localPacketData.CurrentLap;
					this.LapData.CurrentLapTime = TimeSpan.FromMilliseconds(m_localPacketData.CurrentLapTime);
					this.LapData.FastestLap = TimeSpan.FromMilliseconds(m_localPacketData.FastestLap);
					
					// Sometimes we receive a null set of lap times, so we mustn't overwrite the one we already have
					if (m_localPacketData.LapTimes != null)
						this.LapData.LapTimes = m_localPacketData.LapTimes.Select(time => TimeSpan.FromMilliseconds(time)).ToList();
					
				}
				else
				{
					NormalCarData remoteCarData = new NormalCarData();
					int remoteParticleFlags = 0;

					// Small packets disable collision and control on the remote car. They leave
					// remoteParticleFlags at 0, which clears its effect mask below.
					if (SmallCarPacket.IsSmallPacket(carData) == true)
					{
						// We are using a small packet so we need to merge in the NormalCarData to what we have received and 
						// set the car to be interpolated.
						m_smallCarPacket.FromHashtable(carData, remoteCarData);
						
						// Set the appropriate flags!
						user.CarState |= CarStateFlags.DisableCollision;
						remoteCarData.CarStateFlags |= (int)(CarStateFlags.DisableControl);
						
						// Update the position.
						user.SetToNormalisedTrackPosition(localPlayer.CarPointer, remoteCarData);
					}
					else
					{
						// Just get some data out!
						m_normalCarPacket.FromHashtable(carData, remoteCarData);
						
						// Store off the VFX for later :)
						remoteParticleFlags = (int)remoteCarData.VFX;
					}

					// Update the position of the user, this is irrespective of the packet type
					user.Position = remoteCarData.RacePosition;

					user.UpdateSlipstreamFactor(remoteCarData.SlipstreamValue);
					user.UpdateRaceData(remoteCarData);					
					
					ParticleEffects particleEffects = null;
					
					if(m_particleEffects.ContainsKey(user))
					{
						particleEffects = m_particleEffects[user];
					}
					else
					{
						// Cache this off, or null if not found!
						if(user.CarPointer != null)
						{
							particleEffects = user.CarPointer.GetComponentInChildren<ParticleEffects>();
						}
						// A null entry is cached as well, so the child search runs at most once
						// per user.
						m_particleEffects.Add(user, particleEffects);
					}		
					
					if(particleEffects != null)
					{
						particleEffects.ActiveMask = remoteParticleFlags;
					}
				}
			}
		}
		
		m_positionUpdateBuffer = null;
		
	}
	void HandleLocalPositionUpdate(LocalCarData data, UserState userState)
	{
		// Update the force update, when this flag is set 
		// our cars position is updated.
		if(data.IsServerForce)
		{								
			float position = data.NormalisedTrackPosition;
			
			// Put the car into a new position.
			userState.WarpCarToNormalisedTrackPosition(position);
			userState.OutgoingCarState.ClientForcedUpdate = true;
		}
		else
		{
			userState.OutgoingCarState.ClientForcedUpdate = false;
		}
		
		userState.UpdateSlipstreamFactor(data.SlipstreamValue);
		
		// Update our position
		userState.Position = data.RacePosition;
		
		// The corner-cutting checks compare the old CarState with the packet, so they must run
		// before CarState is overwritten below. Only a bit going from clear to set counts, so a
		// flag that stays set does not trigger again.
		bool resetLapTimeForCornerCutting = false;
		
		// See if any corner cutting flag has just been set.
		if ((userState.CarState & CarStateFlags.BeingResetForCornerCutting) == 0 && (data.CarStateFlags & (int)CarStateFlags.BeingResetForCornerCutting) != 0)
		{
			// We are being pushed back to the track.
			resetLapTimeForCornerCutting = true;
		}
		
		if ((userState.CarState & CarStateFlags.SurfacePenaltyForCornerCutting) == 0 && (data.CarStateFlags & (int)CarStateFlags.SurfacePenaltyForCornerCutting) != 0)
		{
			// We have just been penalised for corner cutting and will get added some time to our lap :(
			resetLapTimeForCornerCutting = true;
		}
		
		if(resetLapTimeForCornerCutting)
		{
			// We don't need to tell the server to do this, as the server already knows about our new local
			// gubbins, but we do need to tell it that when we get to the end of the lap our time has been
			// invalidated and shouldn't get stored on the server (we've caused flags to be passed back to server).
			if (RaceState.RaceStateType == RaceStateType.CustomTimeTrial || RaceState.RaceStateType == RaceStateType.LicensedTimeTrial)
			{
				// In SP we set this locally so that when you get to the end of the lap the data will be invalidated.
				userState.SessionDataPotentiallyInvalid = true;
			}
		}
		
		// Only update the car state flags that we own!
		CarStateFlags mask = CarStateFlags.KERSInUse | CarStateFlags.DRSInUse;
		// KERSInUse and DRSInUse keep their local values and every other bit comes from the
		// packet. With local state KERSInUse|DisableCollision and a packet carrying only
		// DRSInUse|DisableControl, the result is KERSInUse|DisableControl.
		userState.CarState = (userState.CarState & mask) | (CarStateFlags)(data.CarStateFlags & ~(int)mask);
		
			
		this.LapData.CurrentLap = data.CurrentLap;
		this.LapData.CurrentLapTime = TimeSpan.FromMilliseconds(data.CurrentLapTime);
		this.LapData.FastestLap = TimeSpan.FromMilliseconds(data.FastestLap);
		
		// Sometimes we receive a null set of lap times, so we mustn't overwrite the one we already have
		
		if (data.LapTimes != null)
		{
			// Lap times are rebuilt in place in the existing list, so LapData.LapTimes must not be
			// null.
			LapData.LapTimes.Clear();
			
			for(var lapTimeIndex = 0; lapTimeIndex < data.LapTimes.Length; ++lapTimeIndex)
			{
				LapData.LapTimes.Add( TimeSpan.FromMilliseconds(data.LapTimes[lapTimeIndex]) );
			}
		}

		// From here on, the hashtable path fills the LocalCarData instance supplied by the
		// replacement packet.
		m_localPacketData = data;
	}
	
	
	void HandleReceivedPositionUpdatesNew()
	{
		List<UserState> localUserStates = m_users.GetLocalUsers();
		UserState localPlayer = localUserStates.Count > 0 ? localUserStates[0] : null;
			
		// Needs a local user. localPlayer is dereferenced inside HandleLocalPositionUpdate.
		HandleLocalPositionUpdate(m_positionUpdateBufferReplacement.LocalCarData, localPlayer);
		
		int remoteCarDataCount = m_positionUpdateBufferReplacement.RemoteCarData.Count;
		for(int i = 0; i < remoteCarDataCount; ++i)
		{
			NormalCarData remoteCar = m_positionUpdateBufferReplacement.RemoteCarData[i];
			// Every remote actor number in the packet must match a known user, because the result
			// is used without a null check.
			UserState remoteUser = m_users.GetUserByActorNumber(remoteCar.ActorNumber);
			
			// Update the position of the user, this is irrespective of the packet type
			remoteUser.Position = remoteCar.RacePosition;
			remoteUser.UpdateRaceData(remoteCar);		
			
			int remoteParticleFlags = remoteCar.VFX;
			
			ParticleEffects particleEffects = GetUserParticleEffects(remoteUser);
			
			if(particleEffects != null)
			{
				particleEffects.ActiveMask = remoteParticleFlags;
			}
		}
		
		// Marks the packet as consumed, so the next FixedUpdate does nothing unless new data
		// arrives.
		m_positionUpdateBufferReplacement = null;
	}
	
	void HandleReceivedPositionUpdates()
	{
		// The replacement packet takes priority. When both buffers are set, only the replacement
		// is handled, and the hashtable buffer waits for a frame with no replacement.
		if(m_positionUpdateBufferReplacement != null)
		{
			HandleReceivedPositionUpdatesNew();
		}
		else if(m_positionUpdateBuffer != null)
		{
			HandleReceivedPositionUpdatesOld();
		}
	}

	void SendPosition()
	{		
		List<UserState> localUsers = m_users.GetLocalUsers();
		int localUserCount = localUsers.Count;
		
		for(int userIdx = 0; userIdx < localUserCount; ++userIdx)
		{
			UserState user = localUsers[userIdx];
			
			ParticleEffects particleEffects = GetUserParticleEffects(user);
			
			if(particleEffects != null)
			{
				// The outgoing VFX mirrors the local car's current particle mask. It is left
				// unchanged when no ParticleEffects component was found.
				user.OutgoingCarState.VFX = particleEffects.ActiveMask;
			}
			
			m_networkHandler.SendPackage(user.OutgoingCarState);
			
			// Reset after sending, so a server-forced warp is reported in only one outgoing
			// package.
			user.OutgoingCarState.ClientForcedUpdate = false;
		}
	}
	
	ParticleEffects GetUserParticleEffects(UserState userState)
	{
		ParticleEffects particleEffects;
		
		if(m_particleEffects.TryGetValue(userState, out particleEffects) == false)
		{		
			// Cache this off, or null if not found!
			if(userState.CarPointer != null)
			{
				particleEffects = userState.CarPointer.GetComponentInChildren<ParticleEffects>();
			}
			// A null result is cached too, so GetComponentInChildren runs at most once per user,
			// even if the car appears later.
			m_particleEffects.Add(userState, particleEffects);
		}	
		
		return particleEffects;
	}
}
