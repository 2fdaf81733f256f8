/*
 * Holds client-side race settings and the list of users taking part. SimpleRaceState reads server
 * pushes in ApplyRaceUpdate, a Hashtable keyed by byte codes, and sets lap count, track, schedule,
 * car and track lists, handling models and results from it; most keys also raise HasUpdated.
 * Outgoing changes run the other way: lap, track and car requests are merged into one shared
 * set-properties operation that is queued on the active operation list, while RequestSetProperty
 * takes separate operations from a pool that FrameUpdate returns once they finish.
 * UserStateCollection keeps every user in a list, local users in a second list and an actor-number
 * lookup, and StartRace and EndRace walk it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Master.Operations;
using Master.Shared;

using MicroF1.Utilities;

using Shared.Race;
using Operations = MF1ServerOperations.GameOperations;

public abstract class SimpleRaceState : IRaceState
{
    /// <summary>
    /// Set by ApplyRaceUpdate for most keys and cleared only by SetNothingUpdated, so it stays true
    /// across frames until a reader resets it.
    /// </summary>
    bool m_hasUpdated = false;
    string m_raceID;
    ERaceStates m_raceState;
    /// <summary>
    /// Null until an update carries key 100 or a subclass sets LapCount.
    /// </summary>
    int? m_numberOfLaps;
	int m_trackIndex;
    byte m_maxPlayer;
    bool m_isMultiplayer;
    protected List<CarProxy> m_availableCars;
    protected List<Track> m_availableTracks;
    protected Dictionary<int, CarPhysicsProperties.Data> m_handlingModels;
    /// <summary>
    /// Operations waiting to be sent; IsDirty is true while this list is non-empty.
    /// </summary>
    List<MF1ServerOperations.GameOperationEx> m_activeOperations;
    /// <summary>
    /// Double buffer: lap, track and car requests accumulate in the writeable operation, while the
    /// waiting one holds the request already sent; ClearActiveOperationList swaps them.
    /// </summary>
    MF1ServerOperations.GameOperations.SetPropertiesOperationEx m_setPropOpWriteable;
    MF1ServerOperations.GameOperations.SetPropertiesOperationEx m_setPropOpWaiting;

    public Dictionary<int, Master.Operations.RaceResult> Results
    {
        get { return m_raceResult; }
    }

    /// <summary>
    /// Keyed by the byte result keys of update 111 widened to int; a value may be null when the
    /// server sent an empty result table.
    /// </summary>
    Dictionary<int, Master.Operations.RaceResult> m_raceResult = new Dictionary<int, Master.Operations.RaceResult>();
    public float ResultsTimestamp { get; private set; }

    public int TimeToFinish { get; private set; }
    public float TimeToFinishTimestamp { get; private set; }

    public int RaceClass { get; private set; }

    public byte MaxPlayers { get { return m_maxPlayer; } private set { m_maxPlayer = value; } }
    public DateTime ScheduledLobbyMinUsersTime { get; private set; }
    public byte CurrentMinUserLimit { get; private set; }

    public float CrowdDensity { get { return 1f; } }

    public int ScheduledRaceStartTime { get; protected set; }

    public abstract RaceStateType RaceStateType { get; }
    public abstract bool RequiresMultiplayer { get; }

    public class UserTime
    {
        public float RaceStartTime;
        public float RaceEndTime;
    }

    /// <summary>
    /// Race start and end times per user; StartRace fills the start time with
    /// UnityEngine.Time.time.
    /// </summary>
    Dictionary<IUserState, UserTime> m_UserTimeMap = new Dictionary<IUserState, UserTime>();

    Dictionary<IUserState, int> m_userCarMap = new Dictionary<IUserState, int>();

    /// <summary>
    /// The factory gives each pooled operation its own Properties table, so RequestSetProperty can
    /// clear and refill it.
    /// </summary>
    Pool<Operations.SetPropertiesOperationEx> m_setPropertiesOperationPool = 
        new Pool<Operations.SetPropertiesOperationEx>(() => new Operations.SetPropertiesOperationEx() { Properties = new Hashtable() }, 5, false);
    /// <summary>
    /// Pooled operations handed out by RequestSetProperty, kept until FrameUpdate sees them finish.
    /// </summary>
    List<MF1ServerOperations.GameOperationResult> m_setPropertiesResults = new List<MF1ServerOperations.GameOperationResult>();
    /// <summary>
    /// Matches the same states that FrameUpdate frees to the pool, so RemoveAll drops exactly the
    /// entries that were returned.
    /// </summary>
    Predicate<MF1ServerOperations.GameOperationResult> handledResults = r => (
        r.State == Master.Operations.OperationState.ServiceError ||
        r.State == Master.Operations.OperationState.ServiceSuccessful ||
        r.State == Master.Operations.OperationState.None
    );


    public SimpleRaceState( bool isMultiplayer )
    {
        m_isMultiplayer = isMultiplayer;
        m_availableCars = new List<CarProxy>();
        m_availableTracks = new List<Track>();
        MaxSpeedDifferenceForCollisions = 10000;
        SidewipeDetectionUpperBound = 20;
        m_handlingModels = new Dictionary<int, CarPhysicsProperties.Data>();
        State = ERaceStates.SetupSession;
        m_activeOperations = new List<MF1ServerOperations.GameOperationEx>();
        m_setPropOpWaiting = new MF1ServerOperations.GameOperations.SetPropertiesOperationEx
        {
            Properties = new Hashtable()
        };
        // Key 99 holds a nested table of actor number to car ID that RequestCarForLocalUser writes
        // into, so both buffers need one from the start.
        m_setPropOpWaiting.Properties[(byte)99] = new Hashtable();
        m_setPropOpWriteable = new MF1ServerOperations.GameOperations.SetPropertiesOperationEx
        {
            Properties = new Hashtable()
        };
        m_setPropOpWriteable.Properties[(byte)99] = new Hashtable();
        GreenLight = false;
    }

    public bool IsMultiplayer { get { return m_isMultiplayer; } set { m_isMultiplayer = value; } }
    public bool AllowCountdown { get; set; }
    public bool GreenLight
    { get; set; }

    public int MaxSpeedDifferenceForCollisions { get; private set; }
    public int SidewipeDetectionUpperBound { get; private set; }

    /// <summary>
    /// Runs only once the writeable operation has been sent. It then leaves the active list, the
    /// old waiting buffer is reset to an empty state with a fresh car table, and the two swap, so
    /// the sent request becomes the waiting one and new requests go into a clean buffer.
    /// </summary>
    public void ClearActiveOperationList()
    {
        if (m_activeOperations.Contains(m_setPropOpWriteable) &&
            m_setPropOpWriteable.State == OperationState.RequestSent)
        {
            m_activeOperations.Remove(m_setPropOpWriteable);
            m_setPropOpWaiting.State = OperationState.None;
            m_setPropOpWaiting.Properties.Clear();
            m_setPropOpWaiting.Properties[(byte)99] = new Hashtable();
            var temp = m_setPropOpWriteable;
            m_setPropOpWriteable = m_setPropOpWaiting;
            m_setPropOpWaiting = temp;
        }
    }

    /// <summary>
    /// Returns -1 when no car ID has been recorded for the user through
    /// UpdateUserRaceStateProperties.
    /// </summary>
    public int GetCarIDForUser(IUserState user)
    {
        if (m_userCarMap.ContainsKey(user))
        {
            return m_userCarMap[user];
        }
        return -1;
    }

    /// <summary>
    /// Repeated calls before a send overwrite key 100, so the last lap count wins; the Contains
    /// check keeps the shared operation from being queued twice.
    /// </summary>
    public virtual MF1ServerOperations.GameOperationResult RequestSetLapCount(int numberOfLaps)
    {
        m_setPropOpWriteable.Properties[(byte)100] = numberOfLaps;
        if (!m_activeOperations.Contains(m_setPropOpWriteable))
        {
            m_activeOperations.Add(m_setPropOpWriteable);
        }
        return m_setPropOpWriteable;
    }

    public virtual MF1ServerOperations.GameOperationResult RequestSetTrackID(int index)
    {
        m_setPropOpWriteable.Properties[(byte)101] = index;
        if (!m_activeOperations.Contains(m_setPropOpWriteable))
        {
            m_activeOperations.Add(m_setPropOpWriteable);
        }
        return m_setPropOpWriteable;
    }

    /// <summary>
    /// Needs a positive local actor number. Writes into the table under key 99, so several users'
    /// picks can share one request.
    /// </summary>
    public MF1ServerOperations.GameOperationResult RequestCarForLocalUser(int CarID)
    {
        int actorNumber = GameSession.Users.LocalUser.ActorNumber;
        DebugUtils.Assert(actorNumber > 0, "Local user's ActorNr is 0!");
        Hashtable cars = m_setPropOpWriteable.Properties[(byte)99] as Hashtable;
        cars[actorNumber] = CarID;
        if (!m_activeOperations.Contains(m_setPropOpWriteable))
        {
            m_activeOperations.Add(m_setPropOpWriteable);
        }
        return m_setPropOpWriteable;
    }

    /// <summary>
    /// Replaces the key 99 table with the caller's table, so a later RequestCarForLocalUser writes
    /// into that same object.
    /// </summary>
    public MF1ServerOperations.GameOperationResult RequestCarForAllUsers(Hashtable selectedCars)
    {
        m_setPropOpWriteable.Properties[(byte)99] = selectedCars;
        if (!m_activeOperations.Contains(m_setPropOpWriteable))
        {
            m_activeOperations.Add(m_setPropOpWriteable);
        }
        return m_setPropOpWriteable;
    }

    public string Name
    {
        get { return "Simple multiplayer Race"; }
    }

    public string Description
    {
        get { return "A simple multiplayer race type..."; }
    }

    public virtual List<CarProxy> AvailableCars { get { return m_availableCars; } }

    public string RaceID { get { return m_raceID; } }

    public bool HasUpdated { get { return m_hasUpdated; } }
    public void SetNothingUpdated() { m_hasUpdated = false; }

    public bool IsDirty { get { return m_activeOperations.Count > 0; } }

    public ReadOnlyCollection<MF1ServerOperations.GameOperationEx> ActiveOperations
    {
        get { return m_activeOperations.AsReadOnly(); }
    }

    public int? LapCount
    {
        get { return m_numberOfLaps; }
        protected set { m_numberOfLaps = value; }
    }

    public int TrackID
    {
        get { return m_trackIndex; }
        protected set { m_trackIndex = value; }
    }

    public ERaceStates State
    {
        get { return m_raceState; }
        set
        {
            DebugUtils.LogDebug("Race State changed to " + value.ToString());
            m_raceState = value;
        }
    }

    public Dictionary<IUserState, UserTime> UserTimeMap { get { return m_UserTimeMap; } set { m_UserTimeMap = value; } }

    /// <summary>
    /// Only key 4, the car ID, is read; the result is false in every case.
    /// </summary>
    public bool UpdateUserRaceStateProperties(IUserState user, Hashtable props)
    {
        if (props.ContainsKey((byte)4))
        {
            SetUserCarID(user, (int)props[(byte)4]);
        }
        return false;
    }

    /// <summary>
    /// Completion handling runs first, then pooled operations that have finished or were never sent
    /// go back to the pool and are dropped from the tracking list.
    /// </summary>
    public virtual void FrameUpdate(UserStateCollection players)
    {
        HandleOperationResponses();
        for (int i = 0; i < m_setPropertiesResults.Count; ++i)
        {
            var result = m_setPropertiesResults[i];
            if (result.State == Master.Operations.OperationState.ServiceError ||
               result.State == Master.Operations.OperationState.ServiceSuccessful ||
               result.State == OperationState.None)
            {
                m_setPropertiesOperationPool.FlagFreeItem(result as MF1ServerOperations.GameOperations.SetPropertiesOperationEx);
            }
        }

        m_setPropertiesResults.RemoveAll(handledResults);
    }

    /// <summary>
    /// A null update is ignored. Each value is unboxed with a direct cast, so it must be boxed as
    /// exactly the type used here; for example, a long under key 100 throws InvalidCastException.
    /// </summary>
    public virtual void ApplyRaceUpdate(Hashtable update)
    {
        if (update != null)
        {
            if (update.ContainsKey((byte)100))
            {
                m_numberOfLaps = (int)update[(byte)100];
                m_hasUpdated = true;
            }
            if (update.ContainsKey((byte)101))
            {
                m_trackIndex = (int)update[(byte)101];
                m_hasUpdated = true;
            }
            if (update.ContainsKey((byte)102))
            {
                ScheduledRaceStartTime = (int)update[(byte)102];
                m_hasUpdated = true;
            }
            if (update.ContainsKey((byte)103))
            {
                // Writes the field directly, so the State setter's log line is skipped; the boxed
                // value must be a byte.
                m_raceState = (ERaceStates)(byte)update[(byte)103];
                m_hasUpdated = true;
            }
            if (update.ContainsKey((byte)71))
            {
                m_maxPlayer = (byte)update[(byte)71];
                m_hasUpdated = true;
            }
            if (update.ContainsKey((byte)79))
            {
                CurrentMinUserLimit = (byte)update[(byte)79];
                m_hasUpdated = true;
            }
            if (update.ContainsKey((byte)142))
            {
                long temp = (long)update[(byte)142];
                // Key 142 carries a DateTime packed with ToBinary, boxed as a long.
                ScheduledLobbyMinUsersTime = DateTime.FromBinary(temp);
                m_hasUpdated = true;
            }
            if (update.ContainsKey((byte)118))
            {
                RaceClass = (int)update[(byte)118];
                m_hasUpdated = true;
            }
            if (update.ContainsKey((byte)135))
            {
                MaxSpeedDifferenceForCollisions = (int)update[(byte)135];
                m_hasUpdated = true;
            }
            if (update.ContainsKey((byte)136))
            {
                SidewipeDetectionUpperBound = (int)update[(byte)136];
                m_hasUpdated = true;
            }
            if (update.ContainsKey((byte)104))
            {
                Hashtable availableCars = (Hashtable)update[(byte)104];
                // The list is replaced, not merged: cars missing from the new table disappear.
                m_availableCars.Clear();
                foreach (DictionaryEntry availableCar in availableCars)
                {
                    CarProxy car = new CarProxy();
                    car.FromHashtable((Hashtable)availableCar.Value);
                    m_availableCars.Add(car);
                }
                m_hasUpdated = true;
            }
            if (update.ContainsKey((byte)116))
            {
                Hashtable availableTracks = (Hashtable)update[(byte)116];
                m_availableTracks.Clear();
                foreach (DictionaryEntry availableTrack in availableTracks)
                {
                    Track track = new Track();
                    track.FromHashtable((Hashtable)availableTrack.Value);
                    m_availableTracks.Add(track);
                }
                m_hasUpdated = true;
            }
            if (update.ContainsKey((byte)112))
            {
                m_raceID = (string)update[(byte)112];
                m_hasUpdated = true;
            }
            // Both tables are needed: 108 maps car ID to model index, and 107 maps that index to a
            // model table whose handling data is XML. For example, 108 = {7: 2} reads models[2]
            // and stores its parsed data under car 7. The dictionary is rebuilt, so earlier models
            // are dropped.
            if (update.ContainsKey((byte)107) && (update.ContainsKey((byte)108)))
            {
                m_handlingModels = new Dictionary<int, CarPhysicsProperties.Data>();

                Hashtable models = (update[(byte)107] as Hashtable);
                Hashtable cars = (update[(byte)108] as Hashtable);
                foreach (DictionaryEntry car in cars)
                {
                    HandlingModel model = new HandlingModel();
                    model.FromHashtable(models[(int)car.Value] as Hashtable);
                    DebugUtils.LogDebug("Car: " + (int)car.Key + " using: " + model.HandlingName + ": " + model.HandlingData);
                    m_handlingModels.Add((int)car.Key, CarPhysicsProperties.Data.DeserializeFromXMLString(model.HandlingData));
                }
                m_hasUpdated = true;
            }
            
            if (update.ContainsKey((byte)111))
            {
                // Results are replaced each time. For example, {3: {...}, 5: {}} leaves entry 3
                // parsed and entry 5 null, while HasUpdated is left untouched.
                m_raceResult.Clear();//This is Per Update, not Total
                
                var Results = (Hashtable)update[(byte)111];
                foreach (byte FinalResult in Results.Keys)
                {
                    RaceResult res = new RaceResult();
                    var result = (Hashtable)Results[FinalResult];
                    if (result.Count > 0)
                    {
                        res.FromHashtable(result);
                        m_raceResult[(int)FinalResult] = res;
                    }
                    else
                    { 
                        //Clear result
                        m_raceResult[(int)FinalResult] = null;
                    }

                    // Set inside the loop, so an empty results table leaves the old timestamp.
                    ResultsTimestamp = UnityEngine.Time.realtimeSinceStartup;
                }
            }

            if (update.ContainsKey((byte)114))
            {
                // Like results, this does not raise HasUpdated; the arrival time is stored with
                // the value.
                TimeToFinish = (int)update[(byte)114];
                TimeToFinishTimestamp = UnityEngine.Time.realtimeSinceStartup;
            }
        }
    }

    /// <summary>
    /// Once the sent request has finished, with success or error, the writeable buffer is marked
    /// WaitingToBeServiced again, unless it already is.
    /// </summary>
    private void HandleOperationResponses()
    {
        if (m_setPropOpWriteable.State != OperationState.WaitingToBeServiced
            && (m_setPropOpWaiting.State == OperationState.ServiceSuccessful || m_setPropOpWaiting.State == OperationState.ServiceError))
        {
            m_setPropOpWriteable.State = OperationState.WaitingToBeServiced;
        }
    }

    /// <summary>
    /// Keeps the local map and the user's own CarID in step; a repeated call overwrites the earlier
    /// car.
    /// </summary>
    private void SetUserCarID(IUserState user, int carID)
    {
        if (m_userCarMap.ContainsKey(user))
        {
            m_userCarMap[user] = carID;
        }
        else
        {
            m_userCarMap.Add(user, carID);
        }
        user.CarID = carID;
    }

    /// <summary>
    /// Falls back in order: the server model for the car, then the caller's default, then a new
    /// Data. For example, car 4 with no model and a null default gets a fresh Data.
    /// </summary>
    public virtual CarPhysicsProperties.Data GetCarHandling(int localCarID, CarPhysicsProperties.Data defaultData)
    {
        CarPhysicsProperties.Data data = null;
        if (m_handlingModels != null)
            m_handlingModels.TryGetValue(localCarID, out data);
        return data ?? defaultData ?? new CarPhysicsProperties.Data();
    }

    /// <summary>
    /// Local users start first; then every user is set to Racing and stamped with the start time,
    /// overwriting any earlier time. The foreach casts each entry to UserState, so any other
    /// IUserState would throw.
    /// </summary>
    public void StartRace(UserStateCollection players)
    {
        foreach (UserState p in players.GetLocalUsers())
        {
            p.StartRace();
        }
        foreach (UserState p in players)
        {
            p.State = EUserState.Racing;
            if (m_UserTimeMap.ContainsKey(p))
            {
                m_UserTimeMap[p].RaceStartTime = UnityEngine.Time.time;
            }
            else
            {
                m_UserTimeMap.Add(p, new UserTime() { RaceStartTime = UnityEngine.Time.time });
            }
        }
        // Clears the schedule now that the race is running.
        ScheduledRaceStartTime = 0;
        State = ERaceStates.Racing;
    }

    public void EndRace(UserStateCollection players, bool force)
    {
        // Only the local user's EndRace is called.
        State = ERaceStates.Done;
        players.LocalUser.EndRace();
    }

    /// <summary>
    /// The start time comes from the server through key 102, so this request always throws.
    /// </summary>
    public MF1ServerOperations.GameOperationResult RequestSetScheduledRaceTime(int startTime)
    {
        throw new NotImplementedException("The server will tell you when the race is going to start!");
    }

    /// <summary>
    /// Unlike the shared request, each call takes its own pooled operation carrying key 22 with the
    /// local actor number plus the one property, so separate properties are never merged.
    /// </summary>
    public virtual MF1ServerOperations.GameOperationResult RequestSetProperty(UserProperties key, object value)
    {
        var operation = m_setPropertiesOperationPool.GetFreeItem();
        operation.Properties.Clear();
        operation.ActorNumber = GameSession.Users.LocalUser.ActorNumber;
        operation.Properties.Add((byte)22, GameSession.Users.LocalUser.ActorNumber);
        operation.Properties.Add((byte)key, value);
        operation.State = Master.Operations.OperationState.WaitingToBeServiced;
        m_activeOperations.Add(operation);
        m_setPropertiesResults.Add(operation);
        return operation;
    }

    /// <summary>
    /// Scans the values in turn, skipping null entries, and returns null when no result has this
    /// actor number.
    /// </summary>
    public RaceResult GetResultFor(int actorNr)
    {
        foreach (RaceResult res in Results.Values)
        {
            if (res != null && res.ActorNr == actorNr)
            {
                return res;
            }
        }
        return null;
    }
}

/// <summary>
/// Users are added and removed only through __Add and __Remove, which keep the list, the local list
/// and the actor lookup in step and raise the events.
/// </summary>
public class UserStateCollection : ICollection<IUserState>
{    
    List<IUserState> m_users;
    
    List<IUserState> Items { get { return m_users; } }

    /// <summary>
    /// The collection always starts with a local user, marked local and using swatch 0.
    /// </summary>
    public UserStateCollection()
    {
        m_users = new List<IUserState>();
        m_localUsers = new List<UserState>();
        m_LocalUser = new UserState();
        m_LocalUser.IsLocalUser = true;
        m_LocalUser.ColorSwatchID = 0;
        __Add(m_LocalUser);
    }

    public event Action<UserState, UserStateCollection> UserAdded;
    public event Action<IUserState, UserStateCollection> UserRemoved;
    UserState m_LocalUser;
    List<UserState> m_localUsers;

    /// <summary>
    /// Filled when users are added, from each user's ActorNumber at that moment; if an actor number
    /// changes later, RefreshLookup rebuilds it.
    /// </summary>
    Dictionary<int, UserState> m_userActorLookup = new Dictionary<int, UserState>();

    public UserState LocalUser
    {
        get { return m_LocalUser; }
    }

    /// <summary>
    /// Returns the live list, but UpdateUsers swaps in a new list, so a reference kept from before
    /// does not see the rebuild.
    /// </summary>
    public List<UserState> GetLocalUsers()
    {
        return m_localUsers;
    }

    public IUserState this[int i]
    {
        get { return m_users[i]; }
    }

    /// <summary>
    /// A second user with the same actor number replaces the first in the lookup, while both stay
    /// in the list. UserAdded is raised after all three structures are updated.
    /// </summary>
    public void __Add( UserState user)
    {
        m_users.Add(user);
        if (user.IsLocalUser)
        {
            m_localUsers.Add(user);
        }
        m_userActorLookup[user.ActorNumber] = user;
        HasUpdated = true;
        if( UserAdded != null )
            UserAdded( user, this );
    }

    /// <summary>
    /// UserRemoved is raised before removal, so handlers still find the user in the collection.
    /// </summary>
    public void __Remove( UserState user )
    {
        if( UserRemoved != null )
            UserRemoved( user, this );
        m_users.Remove(user);
        m_localUsers.Remove(user);
        UserState found;
        // Removes the lookup entry only if it points at this user, so another user sharing the
        // actor number keeps its entry.
        if (m_userActorLookup.TryGetValue(user.ActorNumber, out found) && found == user)
        {
            m_userActorLookup.Remove(user.ActorNumber);
        }
        HasUpdated = true;
    }

    public event Action<UserState, UserStateCollection> UserListChanged;

    /// <summary>
    /// Rebuilds the local list from the IsLocalUser flags, for users whose flag changed after they
    /// were added.
    /// </summary>
    public void UpdateUsers()
    {
        m_localUsers = new List<UserState>();
        foreach (var user in m_users)
        {
            if (user.IsLocalUser)
            {
                m_localUsers.Add((UserState)user);
            }
        }
    }

    /// <summary>
    /// Checks every pair; actor numbers of zero or below are ignored as unassigned. The break stops
    /// the inner loop, so only the first duplicate for each user is logged.
    /// </summary>
    public void DebugCheckIntegrity()
    {
        for (int i = 0; i < m_users.Count; ++i)
        {
            for (int j = i + 1; j < m_users.Count; ++j)
            {
                UserState userState_i = (UserState)m_users[i];
                UserState userState_j = (UserState)m_users[j];

                if (userState_i.ActorNumber > 0 && userState_j.ActorNumber > 0 && userState_i.ActorNumber == userState_j.ActorNumber)
                {
                    DebugUtils.LogError("Error: Duplicit ActorNumbers of the users " +
                        i.ToString() + "(" +
                        "IsLocal=" + userState_i.IsLocalUser.ToString() + ", " +
                        "IsAIClient=" + userState_i.IsAIClient.ToString() + ", " +
                        "ActorNr=" + userState_i.ActorNumber.ToString() + ") " +
                        j.ToString() + "(" +
                        "IsLocal=" + userState_j.IsLocalUser.ToString() + ", " +
                        "IsAIClient=" + userState_j.IsAIClient.ToString() + ", " +
                        "ActorNr=" + userState_j.ActorNumber.ToString() + ") ");
                    break;
                }
            }
        }
    }

    IEnumerator<IUserState> IEnumerable<IUserState>.GetEnumerator()
    {
        return m_users.GetEnumerator();
    }

    /// <summary>
    /// foreach over the collection, as in StartRace, uses this enumerator over the shared user
    /// list.
    /// </summary>
    public IEnumerator GetEnumerator()
    {
        return m_users.GetEnumerator();
    }

    public void Add(IUserState item)
    {
    }

    public void Clear()
    {
        m_users.Clear();
    }

    public bool Contains(IUserState item)
    {
        return m_users.Contains(item);
    }

    public void CopyTo(IUserState[] array, int arrayIndex)
    {
        m_users.CopyTo(array, arrayIndex);
    }

    public int Count
    {
        get { return m_users.Count; }
    }

    public bool IsReadOnly
    {
        get { return false; }
    }

    public bool Remove(IUserState item)
    {
        return false;
    }

    /// <summary>
    /// Linear search that returns null when no user matches; GetUserByActorNumber instead uses the
    /// lookup and throws KeyNotFoundException for an unknown number.
    /// </summary>
    public UserState GetUser(int actorNumber)
    {
        return (UserState)m_users.Find(a => a.ActorNumber == actorNumber);
    }

    public UserState GetUserByActorNumber(int actorNumber)
    {
        return m_userActorLookup[actorNumber];
    }

    /// <summary>
    /// Later users win when actor numbers repeat, and an entry that is not a UserState is stored as
    /// null.
    /// </summary>
    public void RefreshLookup()
    {
        m_userActorLookup.Clear();
        for (int i = 0; i < m_users.Count; ++i)
        {
            m_userActorLookup[m_users[i].ActorNumber] = m_users[i] as UserState;
        }
    }

    /// <param name="state">The state to check.</param>
    /// <returns>true if all states are the same as <paramref name="state"/></returns>
    public bool CheckAllUsersState(EUserState state)
    {
        // An empty collection returns true.
        for (int i = 0; i < m_users.Count; ++i)
        {
            if (m_users[i].State != state)
            {
                return false;
            }
        }
        return true;
    }

    internal UserState FindByCarPointer(UnityEngine.GameObject m_carPointer)
    {
        return (UserState)m_users.Find(a => a.CarPointer == m_carPointer);
    }

    public bool HasUpdated { get; set; }

    /// <summary>
    /// Reports the users' own flags; the collection's HasUpdated flag is separate and is not
    /// checked here.
    /// </summary>
    public bool AreAnyUserUpdated()
    {
        for (int i = 0; i < m_users.Count; ++i)
        {
            if (m_users[i].HasUpdated)
                return true;
        }
        return false;
    }
}
