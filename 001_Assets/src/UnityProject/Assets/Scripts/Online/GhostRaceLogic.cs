/*
 * Runs a single-player ghost race on the client by driving the same race flow a networked race
 * uses. Setup registers the local racer as actor 1 and AddUser adds ghost racers as actors 2 and
 * up. Both kinds of racer share the racer list and map that the data provider exposes to the race
 * logic modules. Each LateUpdate moves a state machine from SetupSession through Loading,
 * ReadyToStart and Racing to Done, calling the modules' Initialise or RaceReset, Update, RaceStart
 * and RaceEnd hooks at the matching steps. The race, user property, in-race event and position
 * data it produces is handed to the GhostRaceNetworkHandler, which raises it as events.
 * SetNetworkHandler must be called before Setup, Run must be called before the race can leave
 * Loading, and Reset sends the race back to Loading for a restart.
 */
using static MF1ServerOperations.InRaceEvent;
using MF1ServerOperations.Shared.Race;
using Master.Operations;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using MicroF1.GameData;
using Master.Shared;

public class GhostRaceLogic : MonoBehaviour
{
	/// <summary>
	/// Chooses how ResetPlayerPosition places the local car; the InitialPlayerStartPos and
	/// GhostToFollow setters each switch it, so whichever was set last wins.
	/// </summary>
	public enum ChallengeStartModeType
	{
		StartGrid,
		WorldPosition,
		GhostRunoff,
	}

	/// <summary>
	/// Shared view of racers, race state and timestamps passed to every logic module; LateUpdate
	/// refreshes its state and timestamps each frame.
	/// </summary>
	private RaceLogic.ClientRaceDataProvider m_dataProvider = new RaceLogic.ClientRaceDataProvider();
	private List<RaceLogic> m_logicModules = new List<RaceLogic>();
	private GhostRaceNetworkHandler m_networkHandler;
	
	private ERaceStates m_raceState = ERaceStates.SetupSession;

	/// <summary>
	/// Keyed by actor number: 1 for the local racer, 2 and up for ghosts in the order AddUser was
	/// called.
	/// </summary>
	private Dictionary<int, ClientRacer> m_racerMap = new Dictionary<int, ClientRacer>();
	private List<ClientRacer> m_racers = new List<ClientRacer>();
	private Hashtable m_racerPositionData = new Hashtable();

	/// <summary>
	/// Race property changes collected during one LateUpdate; they are sent and cleared at the end
	/// of that frame, so the state key is added at most once per frame.
	/// </summary>
	private Hashtable m_raceProperties = new Hashtable();

	/// <summary>
	/// Reused every frame: the remote list is cleared and refilled with the ghosts, and the local
	/// data is overwritten from the local racer.
	/// </summary>
	private GhostRacePacketReplacement m_packetReplacement = new GhostRacePacketReplacement();
	
	private ClientRacer m_localRacer;
	private int m_numOfGhosts;

	private CarLap m_localUserCarLap;
	private Rigidbody m_localUserCarBody;
	/// <summary>
	/// False until the first move from Loading to ReadyToStart; after that, the same move calls
	/// RaceReset on the modules instead of Initialise.
	/// </summary>
	private bool m_isARestart;
	private byte m_localUserGridPosition;

	private int m_localGhostToFollow;
	private int m_localUserPersonalBest;
	private Vector3 m_localUserStartPosition = Vector3.zero;

	public ChallengeStartModeType ChallengeStartMode;

	private bool m_showEditorGUI;
	private bool m_showWaitingForPlayers;
	private bool m_running;

	public bool ShowEditorGUI
	{
		get { return m_showEditorGUI; }
		set { m_showEditorGUI = value; }
	}

	private Dictionary<int, CarConfig> m_racerCarConfigs = new Dictionary<int, CarConfig>();

	public bool ShowWaitingForPlayers
	{
		get	{ return m_showWaitingForPlayers; }
	}

	public RaceLogic.ClientRaceDataProvider DataProvider
	{
		get { return m_dataProvider; }
	}

	public Vector3 InitialPlayerStartPos
	{
		get { return m_localUserStartPosition; }
		set { m_localUserStartPosition = value; ChallengeStartMode = ChallengeStartModeType.WorldPosition; }
	}

	public CarConfig PlayerCarConfig
	{
		// Key 1 is the actor number Setup gives the local user.
		set { m_racerCarConfigs[1] = value; }
	}

	public int PlayerPersonalBest
	{
		get { return m_localUserPersonalBest; }
		set { m_localUserPersonalBest = value; }
	}

	public int GhostToFollow 
	{ 
		get { return m_localGhostToFollow; } 
		set { m_localGhostToFollow = value; ChallengeStartMode = ChallengeStartModeType.GhostRunoff; } 
	}

	public void Run()
	{
		m_running = true;
	}

	public void Setup()
	{
		// The local user takes actor 1, while AddUser numbers ghosts from 2, so the two never
		// share an actor number.
		GameSession.Users.LocalUser.ActorNumber = 1;

		GameSession.Users.RefreshLookup();
		m_localRacer = new ClientRacer(GameSession.Users.LocalUser);
		m_localRacer.IsGhost = false;
		m_localRacer.HasPassedPreviousGates = ChallengeContext.CurrentChallenge.HasPassedPreviousGates;
		m_localRacer.OnLapOne = ChallengeContext.CurrentChallenge.OnLapOne;
		m_dataProvider.LocalRacer = m_localRacer;

		m_racers.Add(m_localRacer);
		// Adding to the map and the position data would throw on a second call with the same key,
		// so Setup runs once per instance.
		m_racerMap.Add(GameSession.Users.LocalUser.ActorNumber, m_localRacer);
		
		m_dataProvider.ClientRacers = m_racers;
		m_dataProvider.ClientRacerMap = m_racerMap;
		m_dataProvider.RaceState = m_raceState;
		m_dataProvider.GhostToFollow = m_localGhostToFollow;
		
		//Add our self to the race
		m_racerPositionData.Add(1, new Hashtable());

		// Reads the handler, so SetNetworkHandler must have been called first.
		m_dataProvider.Timestamp = m_networkHandler.Timestamp;
		
		for (int i = 0; i < m_racers.Count; i++)
		{
			ClientRacer racer = m_racers[i];
			// One slot per lap; needs GameSession.RaceState.LapCount to hold a value.
			racer.LapTimes = new int[GameSession.RaceState.LapCount.Value];
			Hashtable userProperties = racer.UserProperties;
			
			userProperties.Add((byte)UserProperties.CarID, 159);
			
			if (racer == m_localRacer)
			{
				userProperties.Add((byte)UserProperties.ColorSwatchID, 1);
				userProperties.Add((byte) UserProperties.PersonalBest, m_localUserPersonalBest);
				// Only ghosts already added by AddUser are considered when picking the slot.
				m_localUserGridPosition = FindEmptyGridPos();
				userProperties.Add((byte) UserProperties.GridStartPosition, m_localUserGridPosition);
				racer.User.KERSAmount = 0;
			}
			else
			{				
				// Ghosts are marked Loaded here; only the local user's state gates the Loading
				// steps in LateUpdate.
				racer.User.State = EUserState.Loaded;
			}
			
			// Flags these properties to be sent to listeners on the next LateUpdate.
			racer.HavePropertiesUpdated = true;	
		}
		
		m_showWaitingForPlayers = false;

		// Nothing in this class sets GreenLight to true, so the race stays in ReadyToStart until
		// other code does.
		GameSession.RaceState.GreenLight = false;
	}

	/// <summary>
	/// Returns the first of 24 slots not held by a ghost's GridStartPosition; for example, ghosts
	/// on 0 and 2 give 1. Positions of 24 and above are ignored, and when all 24 slots are taken it
	/// falls back to 0. Each ghost's property must be a boxed byte for the cast to succeed.
	/// </summary>
	private byte FindEmptyGridPos()
	{
		bool[] grids = new bool[24];
		
		for (int i = 0; i < grids.Length; i++)
			grids[i] = false;

		for (int i = 0; i < m_racers.Count; i++)
		{
			if (m_racers[i] != m_localRacer)
			{
				byte pos = (byte) m_racers[i].UserProperties[(byte) UserProperties.GridStartPosition];

				if (grids.Length > 1 && pos < grids.Length)					
					grids[pos] = true;
			}
		}

		for (byte i = 0; i < grids.Length; i++)
		{
			if (!grids[i])
			{
				return i;
			}
		}

		return 0;
	}

	public void PlacePlayer(Vector3 pos)
	{
		int trackSegment; Vector3 nearestPoint; float dirDot; float distanceFromStart;

		// Needs m_localUserCarLap, which is cached only when LateUpdate leaves Loading.
		m_localUserCarLap.Waypoints.FindNearestPoint(0, pos, out trackSegment, out nearestPoint, out dirDot, out distanceFromStart);

		// Fraction of the lap at the placed point, from 0 to 1; for example, 250 units along a
		// 1000-unit spline gives 0.25.
		float normalised = distanceFromStart / m_localUserCarLap.Waypoints.SplineLength;
		
        // Faces the car along the centre line at that fraction while keeping it upright.
        Quaternion rotation =
            Quaternion.LookRotation(m_localUserCarLap.Waypoints.CenterLine.GetForwardByNormalizedDistance(normalised),Vector3.up);        

		LocalCarPositionSetter carPositioner = m_localRacer.User.CarPointer.GetComponent<LocalCarPositionSetter>();

		// The car goes to the given point itself; the nearest spline point is only used to find
		// its distance and direction.
		carPositioner.MoveCarToPosition(pos, rotation);
		
		UpdateLocalUserCarData();

		// Set after UpdateLocalUserCarData, which writes CarLap progress to the same field, so the
		// placed fraction is the one kept.
		m_localRacer.NormalisedTrackPosition = normalised;
	}

	public void PlacePlayer(int gridPos)
	{
		// GetGridPosition returns null when the scene has no StartGrid object.
		var gridPosTransform = GetGridPosition(gridPos);
		PlacePlayer(gridPosTransform.position);
	}

	/// <summary>
	/// Grid slot used when ChallengeStartMode is StartGrid, in place of the slot Setup picked.
	/// </summary>
	public int StartGridPos; 

	/// <summary>
	/// Prepares a restart: racers return to Loaded with empty lap times, ghost cars jump to their
	/// grid slots, and the local car is placed according to ChallengeStartMode. With the state back
	/// at Loading, the next LateUpdate that sees Run's flag and a Loaded local user calls RaceReset
	/// on the modules.
	/// </summary>
	public void Reset()
	{
		m_raceState = ERaceStates.Loading;

		for (int i = 0; i < m_racers.Count; i++)
		{
			ClientRacer racer = m_racers[i];
			racer.LapTimes = new int[GameSession.RaceState.LapCount.Value];
			racer.User.State = EUserState.Loaded;

			byte gridPosition = (byte) racer.UserProperties[(byte) UserProperties.GridStartPosition];

			var gridPosTransform = GetGridPosition(gridPosition);
			
			if (racer != m_localRacer)
			{
				racer.User.CarPointer.transform.position = gridPosTransform.position;
				racer.User.CarPointer.transform.rotation = gridPosTransform.rotation;
			}
			else
			{
				// Sends the current PlayerPersonalBest with the flagged properties, in case it
				// changed since Setup.
				racer.UserProperties[(byte) UserProperties.PersonalBest] = m_localUserPersonalBest;
			}

			racer.CarStateFlags = (int)CarStateFlags.None;
			// ForcedCarState goes out once on the next LateUpdate and is then removed from the
			// properties, so it acts as a one-shot value.
			racer.UserProperties[(byte) UserProperties.ForcedCarState] = racer.CarStateFlags;
			racer.HavePropertiesUpdated = true;
		}

		ResetPlayerPosition();
		GameSession.LapData.FastestLap = System.TimeSpan.Zero;
		GameSession.LapData.CurrentLap = 0;
		GameSession.LapData.CurrentLapTime = System.TimeSpan.Zero;

		CarCamera camera = (CarCamera)FindObjectOfType(typeof(CarCamera));
		camera.enabled = true;

		CarControl carControl = m_localRacer.User.CarPointer.GetComponent<CarControl>();
		carControl.enabled = true;
		carControl.UpdateArrow = true;
		carControl.ArrowVisibility = true;
		
		CarPhysicsNew carPhysics = m_localRacer.User.CarPointer.GetComponent<CarPhysicsNew>();
		carPhysics.Reset(Vector3.zero, Quaternion.identity, false);
		
		GameSession.RaceState.GreenLight = false;
		m_dataProvider.ShouldEndRace = false;
	}

	private void ResetPlayerPosition()
	{
		// GhostRunoff leaves the car where it is and only turns off time recording; any value not
		// listed uses the grid slot Setup picked.
		switch (ChallengeStartMode) 
		{
			default:
				PlacePlayer((int)m_localUserGridPosition);
				break;
			case ChallengeStartModeType.StartGrid:
				PlacePlayer(StartGridPos);
				break;
			case ChallengeStartModeType.WorldPosition:
				PlacePlayer(m_localUserStartPosition);
				break;
			case ChallengeStartModeType.GhostRunoff:
				m_localRacer.RecordTime = false;
				break;
		}
	}

	/// <summary>
	/// Runs after every Update call in the frame and feeds modules and listeners from the car state
	/// of that frame.
	/// </summary>
	void LateUpdate()
	{
		// Does nothing until SetNetworkHandler has been called.
		if(m_networkHandler != null)
		{
			m_dataProvider.RaceState = m_raceState;
			m_dataProvider.Timestamp = m_networkHandler.Timestamp;
			// Physics time in milliseconds; for example, Time.fixedTime 2.5 gives 2500.
			m_dataProvider.FixedTimestamp = (int)(Time.fixedTime*1000.0f);
						
			switch (m_raceState)
			{

				case ERaceStates.SetupSession:
					// The first frame the local user is loading or loaded moves the race to
					// Loading.
					if (GameSession.Users.LocalUser.State == EUserState.Loading || GameSession.Users.LocalUser.State == EUserState.Loaded)
					{
						m_raceState = ERaceStates.Loading;
						m_raceProperties.Add((byte) RaceStateProperties.State, (byte) m_raceState);
					}
					break;

				case ERaceStates.Loading:
					// Waits for both Run and a loaded local user. The CarLap and Rigidbody are
					// cached before ResetPlayerPosition, because placement needs the CarLap.
					if (m_running && GameSession.Users.LocalUser.State == EUserState.Loaded)
					{
						m_raceState = ERaceStates.ReadyToStart;
						m_raceProperties.Add((byte) RaceStateProperties.State, (byte) m_raceState);

						m_localUserCarLap = GameSession.Users.LocalUser.CarPointer.GetComponent<CarLap>();
						m_localUserCarBody = GameSession.Users.LocalUser.CarPointer.rigidbody;
						
						ResetPlayerPosition();
						
						if (m_isARestart)
						{
							for (int i = 0; i < m_logicModules.Count; i++)
							{
								m_logicModules[i].RaceReset(m_dataProvider);
							}
						}
						else
						{
							m_isARestart = true;
							for (int i = 0; i < m_logicModules.Count; i++)
							{
								m_logicModules[i].Initialise(m_dataProvider);
							}
						}
					}
					break;

				case ERaceStates.ReadyToStart:
					UpdateLocalUserCarData();
					for (int i = 0; i < m_logicModules.Count; i++)
						m_logicModules[i].Update(m_dataProvider);
					
					if (GameSession.RaceState.GreenLight)
					{
						m_raceState = ERaceStates.Racing;

						m_raceProperties.Add((byte) RaceStateProperties.State, (byte) m_raceState);

						for (int i = 0; i < m_racers.Count; i++)
						{
							m_racers[i].User.State = EUserState.Racing;
						}

						for (int i = 0; i < m_logicModules.Count; i++)
							m_logicModules[i].RaceStart(m_dataProvider);
					}

					break;

				case ERaceStates.Racing:
					UpdateLocalUserCarData();

					for (int i = 0; i < m_logicModules.Count; i++)
						m_logicModules[i].Update(m_dataProvider);
					
					for (int i = 0; i < m_racers.Count; i++)
					{
						ClientRacer racer = m_racers[i];

						// A racer is finished once CurrentLap passes LapCount, for example lap 4
						// in a 3-lap race; every racer counts as finished when ShouldEndRace is
						// set.
						if ((GameSession.RaceState.LapCount != null && racer.CurrentLap > GameSession.RaceState.LapCount) ||
						    m_dataProvider.ShouldEndRace)
						{
							if (racer.User.State != EUserState.Completed)
							{
								// Only the local racer ends the race: results are built for all
								// racers, the modules get RaceEnd, and the state becomes Done.
								// Ghosts that reach the end are only marked Completed.
								if (racer == m_localRacer)
								{
									CreateResultsFromRace();

									for (int j = 0; j < m_logicModules.Count; j++)
										m_logicModules[j].RaceEnd(m_dataProvider);

									m_raceState = ERaceStates.Done;

									m_raceProperties.Add((byte) RaceStateProperties.State, (byte) m_raceState);

									racer.User.EndRace();
								}
								else
								{
									racer.User.State = EUserState.Completed;
								}
							}
						}
					}

					break;

				case ERaceStates.Done:
					UpdateLocalUserCarData();
					break;
			}
			
			// Listeners get a copy because the table is cleared straight after, ready for the next
			// frame's changes.
			if (m_raceProperties.Count > 0)
			{
				m_networkHandler.SendFakeRacePropertiesUpdateData((Hashtable) m_raceProperties.Clone());
				m_raceProperties.Clear();
			}

			m_packetReplacement.RemoteCarData.Clear();

			for (int i = 0 ; i < m_racers.Count ; i++)
			{
				ClientRacer racer = m_racers[i];

				if (racer.HavePropertiesUpdated)
				{
					m_networkHandler.SendFakeUserPropertiesUpdateData(
						racer.User, 
						(Hashtable) racer.UserProperties.Clone(), 
						null);
					
					racer.HavePropertiesUpdated = false;
					// These two keys are one-shot: they are removed after sending so the next
					// flagged send does not repeat them.
					racer.UserProperties.Remove((byte) UserProperties.ForcedCarState);
					racer.UserProperties.Remove((byte) UserProperties.UserRaceState);
				}
				
				if (racer.IsGhost)
				{
					racer.Packet.InvalidatePacket();
					m_packetReplacement.RemoteCarData.Add(racer); 
				}
				else
				{
					racer.ToLocalCarData(m_packetReplacement.LocalCarData);

					// Each set of in-race event flags is sent once and then cleared.
					if(racer.InRaceEventFlags != InRaceEventFlags.None)
					{
						m_networkHandler.SendFakeUserInRaceEvent(racer.User, racer.InRaceEventFlags);
						racer.InRaceEventFlags = InRaceEventFlags.None;
					}
				}
			}
			
			// Sent every frame once the handler is set, whatever the race state.
			m_networkHandler.SendFakePositionUpdate(m_packetReplacement);
		}
	}

	public void SetNetworkHandler(GhostRaceNetworkHandler netHndlr)
	{
		m_networkHandler = netHndlr;
	}
	
	/// <summary>
	/// Unknown actor numbers are ignored. HavePropertiesUpdated is not set here, so the new value
	/// goes out with the racer's next flagged send.
	/// </summary>
	public void SetUserProperty(int actorNo, UserProperties prop, object value)
	{
		ClientRacer racer;
		bool found = m_racerMap.TryGetValue(actorNo, out racer);
		if(found)
		{
			racer.UserProperties[(byte) prop] = value;
		}
	}

	public void SetUserCarConfig(int actorNumber, CarConfig config)
	{
		m_racerCarConfigs[actorNumber] = config;
	}

	public void UpdateLocalUserCarData()
	{
		// CarLap is used without a null check, so this must only run after LateUpdate has cached
		// it on leaving Loading.
		m_localRacer.NormalisedTrackPosition = m_localUserCarLap.GetNormalizedProgress();

		if (m_localUserCarBody != null)
		{
			m_localRacer.PosX = m_localUserCarBody.position.x;
			m_localRacer.PosY = m_localUserCarBody.position.y;
			m_localRacer.PosZ = m_localUserCarBody.position.z;
			// The rotation fields hold the raw quaternion components, not Euler angles.
			m_localRacer.RotX = m_localUserCarBody.rotation.x;
			m_localRacer.RotY = m_localUserCarBody.rotation.y;
			m_localRacer.RotZ = m_localUserCarBody.rotation.z;
			m_localRacer.RotW = m_localUserCarBody.rotation.w;
			m_localRacer.VelX = m_localUserCarBody.velocity.x;
			m_localRacer.VelY = m_localUserCarBody.velocity.y;
			m_localRacer.VelZ = m_localUserCarBody.velocity.z;
			m_localRacer.AngularVelX = m_localUserCarBody.angularVelocity.x;
			m_localRacer.AngularVelY = m_localUserCarBody.angularVelocity.y;
			m_localRacer.AngularVelZ = m_localUserCarBody.angularVelocity.z;
		}
	}

	/// <summary>
	/// Returns the StartGrid child for a slot. Children are sorted by the first digit run in their
	/// names, so Grid10 comes after Grid2, and every name needs such a run for int.Parse. The slot
	/// wraps around the child count; for example, slot 12 with 10 children gives index 2.
	/// </summary>
	private Transform GetGridPosition(int gridStartPosition)
	{
        GameObject grid = GameObject.Find("StartGrid");
        if (grid != null)
        {
            List<Transform> transformList = new List<Transform>(grid.transform.childCount);

            for (int i = 0; i < grid.transform.childCount; ++i)
            {
                transformList.Add(grid.transform.GetChild(i));
            }
            
            IEnumerable<Transform> orderedTransforms = transformList.OrderBy(t => int.Parse(Regex.Match(t.name, @"\d+").Value));

            if (grid != null)
            {
                int index = gridStartPosition % grid.transform.childCount;

                Transform startPosition = orderedTransforms.ElementAt(index);

                return startPosition;
            }
		}

		return null;
	}

	/// <summary>
	/// Rebuilds GameSession results for every racer, keyed by actor number; GameSession.RaceState
	/// must be a GhostRaceState.
	/// </summary>
	public void CreateResultsFromRace()
	{
        GhostRaceState raceState = GameSession.RaceState as GhostRaceState;
        raceState.Results.Clear();

        for (int i = 0; i < m_racers.Count; i++)
		{
			ClientRacer cliRacer = m_racers[i];
			RaceResult results = new RaceResult();

			results.ActorName = cliRacer.User.DisplayName;
			results.ActorNr = cliRacer.User.ActorNumber;
			// CurrentLap is the lap being driven, so one fewer lap has been completed. For
			// example, CurrentLap 4 in a 3-lap race gives 3, which is Finished, while ending early
			// on lap 2 gives 1, which is Retired.
			results.CompletedLapsCount = cliRacer.CurrentLap - 1;
			results.FastestLap = cliRacer.FastestLap;
			results.State = (results.CompletedLapsCount == GameSession.RaceState.LapCount)
				? results.State = UserRaceFinishReason.Finished
				: results.State = UserRaceFinishReason.Retired;
			results.FinishTime = cliRacer.LastLapFinishTime - cliRacer.RaceStartTime;

			// Lap times are copied only when laps were completed and the array is long enough;
			// otherwise LapTimes is left unset.
			if (results.CompletedLapsCount > 0 && cliRacer.LapTimes.Length >= results.CompletedLapsCount)
			{
				results.LapTimes = new int[results.CompletedLapsCount];
				System.Array.Copy(cliRacer.LapTimes, results.LapTimes, results.CompletedLapsCount);
			}

			results.FinishPosition = cliRacer.RacePosition;
			results.GridStartPosition = (byte) cliRacer.UserProperties[(byte)UserProperties.GridStartPosition];
			results.HasFastestLap = false;
			results.Overtakes = cliRacer.Overtakes;
			// Marks the local racer with 1 and ghosts with 0.
			results.UserID = (cliRacer == m_localRacer) ? 1 : 0;
			
			raceState.Results.Add(results.ActorNr, results);
		}
	}

	/// <summary>
	/// Registers a ghost with the given name and grid slot and returns its actor number: 2 for the
	/// first ghost, 3 for the next, and so on. The ghost starts with no car object, and its
	/// properties are sent on the next LateUpdate.
	/// </summary>
	public int AddUser(string name, byte position)
	{
		UserState newUser = new UserState();
		newUser.ActorNumber = 2 + m_numOfGhosts;
		GameSession.Users.__Add(newUser);

		newUser.IsLocalUser = false;
		newUser.CarPointer = null;

		ClientRacer racer = new ClientRacer(newUser);
		racer.UserProperties.Add((byte) UserProperties.Username, name);
		// Stored as a byte because FindEmptyGridPos, Reset and CreateResultsFromRace unbox it as
		// one.
		racer.UserProperties.Add((byte) UserProperties.GridStartPosition, position);
		racer.HavePropertiesUpdated = true;
		racer.IsGhost = true;

		m_racers.Add(racer);
		m_racerMap.Add(newUser.ActorNumber, racer);
		m_racerPositionData.Add(newUser.ActorNumber, new Hashtable());

		m_numOfGhosts++;

		return newUser.ActorNumber;
	}

	/// <summary>
	/// Example: for priorities 0, 1, 1, 3 and a new module of priority 1, FindLastIndex gives 2, so
	/// the new module is inserted at 3. An empty list gives -1, so insertion happens at 0.
	/// </summary>
	public void AddRaceLogicModule(RaceLogic logicModule)
	{
		// Modules run in UpdatePriority order, lowest first (as HSM states do), in the order added within a priority.
		m_logicModules.Insert(m_logicModules.FindLastIndex(m => m.UpdatePriority <= logicModule.UpdatePriority) + 1, logicModule);
	}

	/// <summary>
	/// Lets each module clean up with the shared data provider when this component is destroyed.
	/// </summary>
	private void OnDestroy()
	{
		for (int i = 0; i < m_logicModules.Count; i++)
		{
			m_logicModules[i].OnDestroy(m_dataProvider);
		}
	}
}
