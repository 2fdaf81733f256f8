/*
 * Fixed-answer IRaceState, installed by GhostViewerManager.SetupSession as the session's only race
 * state. It reports Racing as its state, SingleplayerRace as its type, zero crowd density and
 * never dirty. FrameUpdate and SetNothingUpdated do nothing, and AllowCountdown and GreenLight
 * just store what is assigned. Every other member throws NotImplementedException, so viewer code
 * paths must not reach them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections;


using Master.Operations;

using MF1ServerOperations;

public class GhostViewerRaceState : IRaceState
{
    #region IRaceState Members
    /// <summary>
    /// Gets the set of the operations received so far.     
    /// </summary>
    public System.Collections.ObjectModel.ReadOnlyCollection<GameOperationEx> ActiveOperations
    {
        get { throw new System.NotImplementedException(); }
    }

    public int ScheduledRaceStartTime
    {
        get { throw new System.NotImplementedException(); }
    }

    public System.DateTime ScheduledLobbyMinUsersTime
    {
        get { throw new System.NotImplementedException(); }
    }

    public int TrackID
    {
        get { throw new System.NotImplementedException(); }
    }

    public int? LapCount
    {
        get { throw new System.NotImplementedException(); }
    }

    public byte MaxPlayers
    {
        get { throw new System.NotImplementedException(); }
    }

    public float CrowdDensity
    {
        // Returns 0 regardless of the track.
        get { return 0.0f; }
    }

    public void ApplyRaceUpdate(Hashtable update)
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Nothing to reset: IsDirty is constant false and no updated flags are kept.
    /// </summary>
    public void SetNothingUpdated()
    {
    }

    public string RaceID
    {
        get { throw new System.NotImplementedException(); }
    }

    public bool HasUpdated
    {
        get { throw new System.NotImplementedException(); }
    }

    public bool IsDirty
    {
        // Constant false, so this state never reports pending changes.
        get { return false; }
    }

    /// <summary>
    /// Plain auto-properties; nothing in this class reads them.
    /// </summary>
    public bool AllowCountdown { get; set; }
    public bool GreenLight { get; set; }

    public int MaxSpeedDifferenceForCollisions
    {
        get { throw new System.NotImplementedException(); }
    }

    public int SidewipeDetectionUpperBound
    {
        get { throw new System.NotImplementedException(); }
    }

    // State
    public ERaceStates State
    {
        get
        {
            // Constant Racing whatever happened before; the setter throws, so the state cannot be
            // changed through this object.
            return ERaceStates.Racing;
        }

        set
        {
            throw new System.NotImplementedException();
        }
    }

    public bool RequiresMultiplayer
    {
        get { throw new System.NotImplementedException(); }
    }

    public void ClearActiveOperationList()
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Empty, so the race state never advances per frame and the players passed in are not touched.
    /// </summary>
    public void FrameUpdate(UserStateCollection players)
    {
    }
    
    public void StartRace(UserStateCollection players)
    {
        throw new System.NotImplementedException();
    }

    public void EndRace(UserStateCollection players, bool force)
    {
        throw new System.NotImplementedException();
    }

    public bool UpdateUserRaceStateProperties(IUserState user, Hashtable props)
    {
        throw new System.NotImplementedException();
    }

    // An optional list of cars available
    public System.Collections.Generic.List<Master.Shared.CarProxy> AvailableCars
    {
        get { throw new System.NotImplementedException(); }
    }

    public RaceStateType RaceStateType
    {
        get
        {
            // Reported as single-player even though several ghost users are added to the session.
            return RaceStateType.SingleplayerRace;
        }
    }

    public GameOperationResult RequestCarForLocalUser(int CarID)
    {
        throw new System.NotImplementedException();
    }

    public CarPhysicsProperties.Data GetCarHandling(int localCarID, CarPhysicsProperties.Data defaultData)
    {
        throw new System.NotImplementedException();
    }

    public GameOperationResult RequestSetLapCount(int lapCount)
    {
        throw new System.NotImplementedException();
    }

    public GameOperationResult RequestSetTrackID(int trackID)
    {
        throw new System.NotImplementedException();
    }

    public GameOperationResult RequestSetScheduledRaceTime(int startTime)
    {
        throw new System.NotImplementedException();
    }

    public GameOperationResult RequestSetProperty(UserProperties key, object value)
    {
        throw new System.NotImplementedException();
    }

    #endregion
}
