using System.Collections;
using Master.Operations;
using UnityEngine;

// One user of a race session as the session's user list holds it.
public interface IUserState
{
    int ActorNumber { get; }
    EUserState State { get; }
    bool IsLocalUser { get; }
    bool HasUpdated { get; }
    int CarID { set; }
    GameObject CarPointer { get; set; }

    void FromHashTable(Hashtable properties);
}
