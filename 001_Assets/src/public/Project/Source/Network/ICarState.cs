/*
 * Holds one racer's networked race state: ids, team and driver, lap and sector timing, DRS and
 * KERS status, and the link to the car's GameObject. Properties arrive through FromHashTable,
 * which applies only the keys present, and a smaller set leaves through ToHashTable. The name and
 * state setters mark DirtyFlag so changes can be picked up. Packets passed to UpdateRaceData are
 * applied only when they are newer than the last one. A sector time is stored only after both
 * CurrentSector and TimeInSector have arrived, possibly in separate tables, and it is then
 * compared with the session best.
 */
using Master.Operations;
using MF1ServerOperations;
using MicroF1;
using MicroF1.GameData;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// A car's state as the car's control, physics and audio see it.
public interface ICarState
{
    /// <summary>
    /// UserState below implements this interface. CarState holds the raw flag bits that DRSInUse
    /// and KERSInUse read and write.
    /// </summary>
    CarStateFlags CarState { get; set; }
    DRSState DRSAvailable { get; set; }
    bool DRSInUse { get; set; }
    bool KERSInUse { get; set; }
    float KERSAmount { get; set; }
    bool IsLocalUser { get; }
}

public class UserState : ICarState, IUserState
{
    /// <summary>
    /// Starts with no state, sending off, three-slot sector arrays and a full KERS store.
    /// SectorTimes slots stay at zero until ResetSectorData runs, while session bests and
    /// PersonalBest start at MaxValue, which means no time yet.
    /// </summary>
    public UserState()
    {
        State = EUserState.None;
        SendingEnabled = false;
        // Set only here because the setter is private; this class neither fills nor reads the
        // queue.
        CarStateUpdateQueue = new Queue<NormalCarData>();

        OutgoingCarState = new RacerStateUpdateEvent();

        SectorTimes = new TimeSpan[3];
        SessionBestSectorTimes = new TimeSpan[3];

        ClearBestSectorTimes();

        PersonalBest = TimeSpan.MaxValue;
        NewPersonalBest = false;

        HasLeft = false;

        m_kersAmount = c_maxKERS;
    }

    //---------------------------------
    // CAR ID
    public int CarID { get; set; }

    //---------------------------------
    // TEAM STATS
    public int LicensedTeamID { get; set; }

    /// <summary>
    /// RealLicensedDriverID comes from the network. LocalLicensedDriverID is copied from it once,
    /// the first time a driver id arrives after ActorNumber is known, and is kept after that.
    /// </summary>
    public int RealLicensedDriverID { get; set; }
    public int? LocalLicensedDriverID { get; set; }

    public int CarCPI { get; set; }

    /// <summary>
    /// StartRace turns this on and EndRace turns it off, both only for the local user.
    /// </summary>
    public bool SendingEnabled { get; set; }

    //---------------------------------
    // ACTOR NUMBER
    private int m_actorNumber = 0;

    /// <summary>
    /// Setting a different value calls GameSession.Users.DebugCheckIntegrity; setting the same
    /// value does nothing. FromHashTable assigns it only while it is still 0, so 0 means
    /// unassigned.
    /// </summary>
    public int ActorNumber
    {
        get
        {
            return m_actorNumber;
        }
        set
        {
            if (value != m_actorNumber)
            {
                m_actorNumber = value;
                GameSession.Users.DebugCheckIntegrity();
            }
        }
    }

    //---------------------------------
    // DIRTY FLAGS
    public DirtyFlags DirtyFlag { get; set; }


    //-------------------------------
    // CAR STATE UPDATER
    public Queue<NormalCarData> CarStateUpdateQueue
    {
        get;
        private set;
    }

    //---------------------------------
    // OUTGOING CAR STATE
    public RacerStateUpdateEvent OutgoingCarState { get; private set; }

    //---------------------------------
    // DISPLAY NAME
    private string m_displayName = string.Empty;

    //---------------------------------
    // TEAM
    public string TeamName { get; set; }

    //---------------------------------
    // NATIONALITY
    public int NationalityID { get; set; }

    //---------------------------------
    // POSITION
    public byte CurrentSector { get; set; }
    /// <summary>
    /// Three entries for sector indices 0 to 2. TimeSpan.MaxValue marks a sector with no time yet.
    /// </summary>
    public TimeSpan[] SectorTimes { get; set; }
    public TimeSpan[] SessionBestSectorTimes { get; set; }
    /// <summary>
    /// Seconds behind (positive) or ahead (negative) of the session best, summed over the sectors
    /// finished so far in the lap. Meaningful only when LastSectorDifferentialValid is true.
    /// </summary>
    public float LastSectorDifferential { get; set; }

    public bool SessionDataPotentiallyInvalid { get; set; }
    public bool LastSectorDifferentialValid { get; set; }
    public bool NewSectorTimeUpdate { get; set; }

    public TimeSpan PersonalBest { get; set; }
    public bool NewPersonalBest { get; set; }

    //---------------------------------
    // STEAM ID
    public long SSID { get; set; }

    //---------------------------------
    // NAME
    public string DisplayName
    {
        get
        {
            return m_displayName;
        }
        // Marks the name dirty on every set, even when the value is the same. FromHashTable writes
        // the backing field directly, so names received from the network do not set the flag.
        set
        {
            m_displayName = value;
            DirtyFlag |= DirtyFlags.Name;
        }
    }

    //---------------------------------
    // RACE POSITION
    public int Position { get; set; }

    //---------------------------------
    // PLAYER STATE
    private EUserState m_state = EUserState.None;

    public EUserState State
    {
        get
        {
            return m_state;
        }
        // Only a real change sets the State dirty bit. FromHashTable writes m_state directly, so
        // network updates leave the flag alone.
        set
        {
            if (m_state != value)
            {
                m_state = value;
                DirtyFlag |= DirtyFlags.State;
            }
        }
    }

    //---------------------------------
    // IS HOST
    private bool m_isHost = false;

    /// <summary>
    /// Read-only from outside; set only from the Host key in FromHashTable.
    /// </summary>
    public bool IsHost
    {

        get
        {
            return m_isHost;
        }
    }

    //---------------------------------
    // IS LOCAL USER
    private bool m_isLocalUser = false;
    public bool IsLocalUser
    {
        get
        {
            return m_isLocalUser;
        }

        set
        {
            m_isLocalUser = value;
        }
    }

    //---------------------------------
    // IS AI CLIENT
    public bool IsAIClient { get; set; }

    public int ColorSwatchID { get; set; }


    private string m_carGuid = String.Empty;
    public string CarGUID
    {
        get
        {
            return m_carGuid;
        }
        set
        {
            m_carGuid = value;
        }
    }

    private GameObject m_carPointer;
    public GameObject CarPointer
    {
        get
        {
            return m_carPointer;
        }
        set
        {
            m_carPointer = value;
        }
    }

    /// <summary>
    /// Set to true by every FromHashTable call; this class never clears it.
    /// </summary>
    public bool HasUpdated { get; set; }

    /// <summary>
    /// These three are written only by FromHashTable. The grid and objective positions arrive as
    /// bytes and are widened to int.
    /// </summary>
    public int GridStartPosition { get; private set; }
    public float NormalisedStartPosition { get; private set; }
    public int ObjectivePosition { get; private set; }

    public bool IsGhost { get; set; }

    public bool HasLeft { get; set; }

    /// <summary>
    /// Acts only for the local user: it resets the car's lap tracker when a car exists and enables
    /// sending. Remote users are left unchanged.
    /// </summary>
    public void StartRace()
    {
        if (m_isLocalUser)
        {
            if (CarPointer != null)
            {
                CarPointer.GetComponent<CarLap>().Reset();
            }

            SendingEnabled = true;
        }
    }

    /// <summary>
    /// Sends a property request through the session race state; nothing is reset locally here.
    /// </summary>
    public void RequestReset()
    {
        GameSession.RaceState.RequestSetProperty(UserProperties.RequestingReset, true);
    }

    /// <summary>
    /// Marks all three sector times as missing and sets CurrentSector to 3, the last sector, so an
    /// incoming sector 1 is seen as a change. Session bests are kept.
    /// </summary>
    public void ResetSectorData()
    {
        for (int i = 0; i < 3; i++)
        {
            SectorTimes[i] = TimeSpan.MaxValue;
        }

        CurrentSector = 3;
    }

    /// <summary>
    /// Starting at int.MinValue lets the first packet through whatever its timestamp.
    /// </summary>
    int m_lastCarStateUpdateTime = int.MinValue;
    int m_previousTimestamp = 0;

    Vector3 m_previousPosition = new Vector3(0.0f, 0.0f, 0.0f);

    /// <summary>
    /// Drops any packet whose timestamp is not newer than the last accepted one, so late or
    /// repeated packets are ignored. An accepted packet feeds the audio metrics, and its timestamp
    /// and position become the base for the velocity estimate in SetToNormalisedTrackPosition.
    /// </summary>
    public void UpdateRaceData(NormalCarData carPacketData)
    {
        if (carPacketData.Timestamp > m_lastCarStateUpdateTime)
        {
            UpdatePhysicsMetrics(carPacketData);

            m_lastCarStateUpdateTime = carPacketData.Timestamp;

            m_previousTimestamp = carPacketData.Timestamp;

            m_previousPosition.x = carPacketData.PosX;
            m_previousPosition.y = carPacketData.PosY;
            m_previousPosition.z = carPacketData.PosZ;
        }
    }

    public void WarpCarToNormalisedTrackPosition(float position)
    {
        var control = GetCarControlForWarp();

        if (control != null)
        {
            control.MoveTo(position);
        }
    }

    public void WarpCarToPosition(Vector3 position, Quaternion quat)
    {
        var control = GetCarControlForWarp();

        if (control != null)
        {
            control.MoveCarToPosition(position, quat);
        }
    }

    /// <summary>
    /// Returns the car's position setter, or null after a debug assert when the car or the
    /// component is missing. Both warp methods skip the move when it returns null.
    /// </summary>
    LocalCarPositionSetter GetCarControlForWarp()
    {
        if (CarPointer != null)
        {
            LocalCarPositionSetter controlComponent = CarPointer.GetComponent<LocalCarPositionSetter>();

            if (controlComponent != null)
            {
                return controlComponent;
            }
            else
            {
                DebugUtils.Assert("Attempted to warp a user's car, but there was no car control component!");
            }
        }
        else
        {
            DebugUtils.Assert("Attempted to warp a user's car, but car pointer was null");
        }

        return null;
    }

    /// <summary>
    /// Overwrites the packet's position, rotation and, when possible, velocity. The car is placed
    /// on the centre line at the packet's normalised track position, facing along the line.
    /// </summary>
    public void SetToNormalisedTrackPosition(GameObject localCar, MF1ServerOperations.Shared.Race.INormalPacketData normalCarData)
    {
        if (localCar != null)
        {
            CarLap carLap = localCar.GetComponent<CarLap>();

            if (carLap != null)
            {
                Vector3 point = carLap.CenterLine.GetPointByNormalizedDistance(normalCarData.NormalisedTrackPosition);
                // Looks a small step ahead and wraps past 1 back to the start. For example,
                // 0.99995 gives 0.00005, so a car at the finish faces into the next lap.
                float lookDistance = (normalCarData.NormalisedTrackPosition + 0.0001f) % 1f;

                Quaternion quat = Quaternion.LookRotation(carLap.CenterLine.GetPointByNormalizedDistance(lookDistance) - point, Vector3.up);

                normalCarData.PosX = point.x;
                normalCarData.PosY = point.y;
                normalCarData.PosZ = point.z;

                normalCarData.RotX = quat.x;
                normalCarData.RotY = quat.y;
                normalCarData.RotZ = quat.z;
                normalCarData.RotW = quat.w;

                // Velocity is the distance from the last accepted packet's position divided by the
                // elapsed time, with the 1000 factor treating timestamps as milliseconds. For
                // example, 0.5 units over 50 ms gives scale 20, or 10 units per second. Without a
                // newer timestamp the velocity fields keep their incoming values, which also
                // avoids dividing by zero.
                if (normalCarData.Timestamp > m_previousTimestamp)
                {
                    float scale = 1000.0f / (normalCarData.Timestamp - m_previousTimestamp);

                    normalCarData.VelX = (point.x - m_previousPosition.x) * scale;
                    normalCarData.VelY = (point.y - m_previousPosition.y) * scale;
                    normalCarData.VelZ = (point.z - m_previousPosition.z) * scale;
                }
            }
            else
            {
                DebugUtils.Assert("UserState.SetToNormalisedTrackPosition(): Couldn't find a CarLap component!");
            }
        }
        else
        {
            DebugUtils.Assert("UserState.SetToNormalisedTrackPosition(): localCar is null unexpectedly.");
        }

    }

    #region SlipstreamController
    /// <summary>
    /// Does nothing without a car. The physics lookup is cached in m_carPhysics and not repeated
    /// while it is non-null, even if CarPointer changes.
    /// </summary>
    public void UpdateSlipstreamFactor(bool effectActive)
    {
        if (CarPointer != null)
        {
            if (m_carPhysics == null)
            {
                m_carPhysics = CarPointer.GetComponent<CarPhysicsNew>();
            }

            if (m_carPhysics != null)
            {
                m_carPhysics.IsSlipstreaming = effectActive;
            }
        }
    }
    #endregion

    CarPhysicsNew m_carPhysics = null;

    NetworkedCarPhysics m_networkedCarPhysics = null;

    /// <summary>
    /// Sends smoothed RPM as engine pitch, the gear, and the magnitude of the packet velocity as
    /// speed, stamped with the network handler's current time rather than the packet's. Intake
    /// noise is always sent as 0. The component lookup is cached in the same way as for
    /// slipstreaming.
    /// </summary>
    public void UpdatePhysicsMetrics(NormalCarData data)
    {
        if (CarPointer != null)
        {
            if (m_networkedCarPhysics == null)
            {
                m_networkedCarPhysics = CarPointer.GetComponent<NetworkedCarPhysics>();
            }

            if (m_networkedCarPhysics != null)
            {
                float speed = 0.0f;
                float enginePitch = data.SmoothedRPM;
                float intakeNoiseLevel = 0.0f;
                Vector3 velocity = new Vector3(data.VelX, data.VelY, data.VelZ);
                speed = velocity.magnitude;

                int timestamp = GameSession.NetworkHandler.Timestamp;

                m_networkedCarPhysics.GivePackage(enginePitch, data.CurrentGear, intakeNoiseLevel, speed, timestamp);
            }
        }
    }

    //---------------------------------
    // END
    public void EndRace()
    {
        if (m_isLocalUser)
        {
            if (CarPointer != null)
            {
                CarPointer.GetComponent<CarLap>().Reset();
            }

            State = EUserState.Completed;

            // Stop updating the car data, as a final measure if other systems don't.
            SendingEnabled = false;
        }
    }

    // Convert to HashTable
    public Hashtable ToHashTable()
    {
        // Writes the id, the state as a byte, the colour swatch and laps completed, each keyed by
        // an EUserProperties value cast to byte. The name, host flag and timing are not included.
        Hashtable hashTable = new Hashtable();

        hashTable.Add((byte)EUserProperties.Ssid, SSID);
        hashTable.Add((byte)EUserProperties.State, (byte)m_state);
        hashTable.Add((byte)EUserProperties.ColorSwatch, (int)ColorSwatchID);
        hashTable.Add((byte)EUserProperties.LapsCompleted, m_numLapsCompleted);

        // An actor number of 0 is logged as an error and left out of the table; negative values
        // are left out without a log.
        if (ActorNumber == 0)
            DebugUtils.LogError("Error: UserState.ToHashTable is serializing actor 0!!!");

        if (ActorNumber > 0)
        {
            hashTable.Add((byte)EUserProperties.UserRaceId, ActorNumber);
        }

        return hashTable;
    }

    // Deserialization
    public void FromHashTable(Hashtable properties)
    {
        // Each key is optional and applied only when present, so a partial table updates only
        // those fields. The casts unbox to exact types, so the sender's types must match: byte for
        // state, sector and grid values, long for SSID and sector time, and int for most others.
        if (properties.ContainsKey((byte)EUserProperties.Name))
        {
            m_displayName = ((string)properties[(byte)EUserProperties.Name]);
        }

        if (properties.ContainsKey((byte)EUserProperties.Ssid))
        {
            SSID = ((long)properties[(byte)EUserProperties.Ssid]);
        }

        if (properties.ContainsKey((byte)EUserProperties.State))
        {
            m_state = (EUserState)((byte)properties[(byte)EUserProperties.State]);
        }

        if (properties.ContainsKey((byte)EUserProperties.Host))
        {
            m_isHost = Convert.ToBoolean(properties[(byte)EUserProperties.Host]);
        }

        if (properties.ContainsKey((byte)EUserProperties.LapsCompleted))
        {
            m_numLapsCompleted = (int)properties[(byte)EUserProperties.LapsCompleted];
        }

        if (properties.ContainsKey((byte)EUserProperties.ColorSwatch))
        {
            ColorSwatchID = (int)properties[(byte)EUserProperties.ColorSwatch];
        }

        if (properties.ContainsKey((byte)EUserProperties.AIControlled))
        {
            IsAIClient = Convert.ToBoolean(properties[(byte)EUserProperties.AIControlled]);
        }

        if (properties.ContainsKey((byte)EUserProperties.UserRaceId))
        {
            int actorID = (int)properties[(byte)EUserProperties.UserRaceId];

            // A positive race id is taken only if no actor number is set yet. A different id
            // arriving later is logged and ignored, so once assigned here the actor number does
            // not change.
            if (actorID > 0)
            {
                if (ActorNumber == 0)
                {
                    ActorNumber = actorID;
                }
                else if (ActorNumber != actorID)
                {
                    DebugUtils.LogError("Error: User ActorNumber change requested " + ActorNumber.ToString() + "->" + actorID.ToString());
                }
            }
        }

        if (properties.ContainsKey((byte)EUserProperties.GridStartPosition))
        {
            GridStartPosition = (byte)properties[(byte)EUserProperties.GridStartPosition];
        }

        if (properties.ContainsKey((byte)EUserProperties.NormalisedStartPosition))
        {
            NormalisedStartPosition = (float)properties[(byte)EUserProperties.NormalisedStartPosition];
        }

        if (properties.ContainsKey((byte)EUserProperties.ObjectivePosition))
        {
            ObjectivePosition = (byte)properties[(byte)EUserProperties.ObjectivePosition];
        }

        if (properties.ContainsKey((byte)EUserProperties.TeamId))
        {
            LicensedTeamID = (int)properties[(byte)EUserProperties.TeamId];
        }

        if (properties.ContainsKey((byte)EUserProperties.DriverId))
        {
            RealLicensedDriverID = (int)properties[(byte)EUserProperties.DriverId];

            // Because UserRaceId is read earlier in this method, a driver id that arrives in the
            // same table as the first race id already qualifies.
            if (ActorNumber != 0)
            {
                if (!LocalLicensedDriverID.HasValue)
                {
                    LocalLicensedDriverID = RealLicensedDriverID;
                }
            }
        }

        if (properties.ContainsKey((byte)EUserProperties.TeamName))
        {
            TeamName = (String)properties[(byte)EUserProperties.TeamName];
        }

        if (properties.ContainsKey((byte)EUserProperties.Nationality))
        {
            NationalityID = (int)properties[(byte)EUserProperties.Nationality];
        }

        // Goes through the InDRSZone setter, which also updates DRSAvailable.
        if (properties.ContainsKey((byte)EUserProperties.DRSInZone))
        {
            InDRSZone = (bool)properties[(byte)EUserProperties.DRSInZone];
        }

        if (properties.ContainsKey((byte)EUserProperties.CarCPI))
        {
            CarCPI = (int)properties[(byte)EUserProperties.CarCPI];
        }

        if (properties.ContainsKey((byte)EUserProperties.BestTimeInSeconds))
        {
            // The value is read as milliseconds. The stored best is replaced when the incoming
            // time is faster or the stored one is zero; because it starts at MaxValue, the first
            // received time always wins. NewPersonalBest is set here but never cleared.
            int personalBestMilliseconds = (int)properties[(byte)EUserProperties.BestTimeInSeconds];

            var thisUsersPersonalBest = TimeSpan.FromMilliseconds(personalBestMilliseconds);

            if (thisUsersPersonalBest < PersonalBest || PersonalBest == TimeSpan.Zero)
            {
                PersonalBest = thisUsersPersonalBest;
                NewPersonalBest = true;
            }
        }

        // The latest sector the user has sent us - used in the
        // resolution of sector times.
        if (properties.ContainsKey((byte)EUserProperties.CurrentSector))
        {
            byte newSector = (byte)properties[(byte)EUserProperties.CurrentSector];

            // Only a change of sector does anything. Entering sector 1 before any lap is complete
            // while not Racing clears the session bests. A change while Racing defers the sector
            // time until TimeInSector arrives. Any other change only updates CurrentSector.
            if (CurrentSector != newSector)
            {
                CurrentSector = newSector;

                if (CurrentSector == 1 && m_numLapsCompleted == 0 && State != EUserState.Racing)
                {
                    ClearBestSectorTimes();
                }
                else if (State == EUserState.Racing)
                {
                    // We need to wait until the indices in the sectors array have changed
                    // before determining what to do with our new value.
                    m_waitingToHandleSectorTime = true;
                }
            }
        }

        // The state flags are used for slotting cars in order
        // (finished equals end of lap, etc.)
        if (properties.ContainsKey((byte)EUserProperties.CarStateFlags))
        {
            CarState = (CarStateFlags)(int)properties[(byte)EUserProperties.CarStateFlags];
        }

        // 'Actual' position - where the user is in the race, regardless.
        if (properties.ContainsKey((byte)EUserProperties.Position))
        {
            Position = (int)properties[(byte)EUserProperties.Position];
        }

        // Checked on every call while a sector is pending, so a TimeInSector received in a later
        // table still completes it.
        if (m_waitingToHandleSectorTime)
        {
            // The associated time for the sector.
            if (properties.ContainsKey((byte)EUserProperties.TimeInSector))
            {
                // We've got the time - so we know what sector we're now in, and the associated time
                // of the previous sector.
                long SectorTimeMilliseconds = (long)properties[(byte)EUserProperties.TimeInSector];

                // Turns the sector just entered into the index of the sector just finished:
                // entering 2 gives 0, entering 3 gives 1, and entering 1 gives -1, which wraps to
                // 2.
                int previousSectorIndex = CurrentSector - 2;

                if (previousSectorIndex < 0)
                {
                    previousSectorIndex = 2;
                }

                bool timesAllReceived = true;

                // The time is stored only if every earlier sector of the lap has a time; for
                // example, finishing index 2 needs slots 0 and 1. Otherwise the pending flag stays
                // set and the check runs again on a later call.
                for (int i = 0; i < previousSectorIndex; i++)
                {
                    if (SectorTimes[i] == TimeSpan.MaxValue)
                    {
                        // Not all the times have been received yet.
                        timesAllReceived = false;
                        break;
                    }
                }

                if (timesAllReceived)
                {
                    NewSectorTimeUpdate = true;
                    m_waitingToHandleSectorTime = false;

                    SectorTimes[previousSectorIndex] = TimeSpan.FromMilliseconds(SectorTimeMilliseconds);

                    // A differential is computed only if a session best exists for the finished
                    // sector, by summing the per-sector gaps up to it. For example, times of 30.2
                    // s and 31.0 s against bests of 30.0 s and 31.5 s give 0.2 - 0.5 = -0.3
                    // seconds.
                    if (SessionBestSectorTimes[previousSectorIndex] != TimeSpan.MaxValue)
                    {
                        TimeSpan timeDifferentialToSessionBest = TimeSpan.Zero;

                        for (int i = 0; i <= previousSectorIndex; i++)
                        {
                            timeDifferentialToSessionBest += SectorTimes[i] - SessionBestSectorTimes[i];
                        }

                        LastSectorDifferential = (float)timeDifferentialToSessionBest.TotalMilliseconds / 1000.0f;
                        LastSectorDifferentialValid = true;
                    }
                    else
                    {
                        LastSectorDifferentialValid = false;
                    }

                    // Runs after the new time is stored, so finishing the third sector compares
                    // the full lap with the best.
                    UpdateSessionBestSectorTimes();
                }
            }
        }

        // Set on every call, whatever keys were present.
        HasUpdated = true;
    }

    /// <summary>
    /// Marks every session best as missing and invalidates the differential. It is called from the
    /// constructor and when a non-racing user re-enters sector 1 before completing a lap.
    /// </summary>
    void ClearBestSectorTimes()
    {
        for (int i = 0; i < 3; i++)
        {
            SessionBestSectorTimes[i] = TimeSpan.MaxValue;
        }

        LastSectorDifferentialValid = false;
    }


    /// <summary>
    /// Acts only when CurrentSector is 1, that is, after the last sector's time is stored, and
    /// replaces all three bests at once if the lap total is lower. A missing best makes the best
    /// total MaxValue, so the first complete lap is taken. A lap with a missing time also sums to
    /// MaxValue and is never taken.
    /// </summary>
    void UpdateSessionBestSectorTimes()
    {
        if (CurrentSector == 1)
        {
            TimeSpan currentTime = SumUpSectorTimes(SectorTimes);
            TimeSpan bestTime = SumUpSectorTimes(SessionBestSectorTimes);

            if (currentTime < bestTime)
            {
                for (int i = 0; i < 3; i++)
                {
                    SessionBestSectorTimes[i] = SectorTimes[i];
                }
            }
        }
    }

    /// <summary>
    /// Returns MaxValue as soon as a missing time is found, which avoids adding MaxValue to
    /// anything. Negative times are logged but still added.
    /// </summary>
    TimeSpan SumUpSectorTimes(TimeSpan[] sectorTimes)
    {
        TimeSpan total = TimeSpan.Zero;

        foreach (TimeSpan time in sectorTimes)
        {
            if (time == TimeSpan.MaxValue)
            {
                total = TimeSpan.MaxValue;
                break;
            }
            else
            {
                if (time < TimeSpan.Zero)
                {
                    DebugUtils.LogError("Received a negative sector time : {0}", time);
                }

                total += time;
            }
        }

        return total;
    }

    /// <summary>
    /// The ResetKers flag refills KERS to the maximum and raises OnKERSRecharge if it has
    /// subscribers; other flags are ignored.
    /// </summary>
    public void HandleInRaceEvent(InRaceEvent.InRaceEventFlags flags)
    {
        if ((flags & InRaceEvent.InRaceEventFlags.ResetKers) != 0)
        {
            KERSAmount = c_maxKERS;

            if (OnKERSRecharge != null)
            {
                OnKERSRecharge();
            }
        }
    }

    /// <summary>
    /// Powers of two, so several can be combined in DirtyFlag. This class sets only State and Name.
    /// </summary>
    [Flags]
    public enum DirtyFlags
    {
        None = 0,
        Properties = 1,
        State = 2,
        LapsCompleted = 4,
        Name = 8,
        CarID = 16,
    }

    /// <summary>
    /// Written by FromHashTable, sent by ToHashTable, and read to decide whether entering sector 1
    /// clears the session bests.
    /// </summary>
    private int m_numLapsCompleted = 0;
    private bool m_waitingToHandleSectorTime = false;

    public enum ConnectionState
    {
        Connected,
        Disconneted,
        Reconnecting
    }


    private bool m_inDRSZone = false;
    private DRSState m_drsAvailable;

    /// <summary>
    /// Full KERS store; KERSAmountProportional divides by it, so 3.3 reads as 0.5.
    /// </summary>
    private const float c_maxKERS = 6.6f;
    private float m_kersAmount = c_maxKERS;

    public event Action OnKERSRecharge;

    private float m_slipstreamingFactor = 0.0f;

    public bool InDRSZone
    {
        get
        {
            return m_inDRSZone;
        }

        // Only a change is forwarded: entering the zone sets DRSAvailable to Available, and
        // leaving sets it to Unavailable, which also switches DRS off.
        set
        {
            if (m_inDRSZone != value)
            {
                m_inDRSZone = value;

                if (value)
                {
                    DRSAvailable = DRSState.Available;
                }
                else
                {
                    DRSAvailable = DRSState.Unavailable;
                }
            }
        }
    }

    public DRSState DRSAvailable
    {
        get
        {
            return m_drsAvailable;
        }
        // Once the state is NoDRSComponentAttached, every later set is ignored. Setting
        // Unavailable first turns DRSInUse off, and that setter calls back here with Unavailable
        // again. The nested call ends because the in-use bit is already cleared by then.
        set
        {
            if (m_drsAvailable != DRSState.NoDRSComponentAttached)
            {
                if (value == DRSState.Unavailable)
                {
                    DRSInUse = false;
                }

                m_drsAvailable = value;
            }
        }
    }

    private CarStateFlags m_carStateFlags = CarStateFlags.None;

    public bool DRSInUse
    {
        get
        {
            return (m_carStateFlags & CarStateFlags.DRSInUse) == CarStateFlags.DRSInUse;
        }

        // Changes only while DRS is Available, so switching it on at any other time is ignored.
        // Switching it off also requests Unavailable, so DRS must become available again before
        // its next use.
        set
        {
            bool inUse = (m_carStateFlags & CarStateFlags.DRSInUse) == CarStateFlags.DRSInUse;

            if (inUse != value && DRSAvailable == DRSState.Available)
            {
                if (value)
                {
                    m_carStateFlags |= CarStateFlags.DRSInUse;
                }
                else
                {
                    m_carStateFlags &= ~CarStateFlags.DRSInUse;
                    DRSAvailable = DRSState.Unavailable; // Request it to go back to unavailable.
                }
            }
        }
    }

    public float KERSAmount
    {
        get
        {
            return m_kersAmount;
        }

        set
        {
            m_kersAmount = value;
        }
    }

    public float KERSAmountProportional
    {
        get
        {
            return m_kersAmount / c_maxKERS;
        }
    }



    public bool KERSInUse
    {
        get
        {
            return (m_carStateFlags & CarStateFlags.KERSInUse) == CarStateFlags.KERSInUse;
        }

        // Unlike DRSInUse, this sets or clears its bit with no availability check and does not
        // change KERSAmount.
        set
        {
            if (value)
            {
                m_carStateFlags |= CarStateFlags.KERSInUse;
            }
            else
            {
                m_carStateFlags &= ~CarStateFlags.KERSInUse;
            }
        }
    }

    public float SlipstreamingFactor
    {
        get
        {
            return m_slipstreamingFactor;
        }

        set
        {
            m_slipstreamingFactor = value;
        }
    }

    /// <summary>
    /// Gives raw access to the same bits that DRSInUse and KERSInUse use. FromHashTable overwrites
    /// all of them at once, bypassing the DRS availability check.
    /// </summary>
    public CarStateFlags CarState
    {
        get
        {
            return m_carStateFlags;
        }
        set
        {
            m_carStateFlags = value;
        }
    }
}
