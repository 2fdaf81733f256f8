using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Master.Operations;
using Master.Shared;
using MF1ServerOperations;

// The state of the race a session runs, as the session and the race code see it.
public interface IRaceState
{
    ERaceStates State { get; }
    RaceStateType RaceStateType { get; }
    int? LapCount { get; }
    bool GreenLight { get; set; }
    int ScheduledRaceStartTime { get; }
    int MaxSpeedDifferenceForCollisions { get; }
    int SidewipeDetectionUpperBound { get; }
    float CrowdDensity { get; }
    List<CarProxy> AvailableCars { get; }
    bool HasUpdated { get; }
    bool IsDirty { get; }
    ReadOnlyCollection<GameOperationEx> ActiveOperations { get; }

    void ApplyRaceUpdate(Hashtable update);
    void SetNothingUpdated();
    void FrameUpdate(UserStateCollection players);
    void ClearActiveOperationList();
    bool UpdateUserRaceStateProperties(IUserState user, Hashtable props);
    GameOperationResult RequestSetLapCount(int lapCount);
    GameOperationResult RequestSetProperty(UserProperties key, object value);
}
