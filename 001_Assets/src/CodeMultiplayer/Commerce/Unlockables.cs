/*
 * Defines purchasable items that grant objects, and containers that group them. Ownership comes
 * from the user profile by purchasable item ID. A container also counts as owned when it bundles
 * only other unlockables and all of them are owned. Its unlock checks and unlock lists reach into
 * child unlockables recursively.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


[Serializable]
public class Unlockable : ScriptableObject 
{
    [SerializeField]
    private string m_purchasableItemId;

    [SerializeField]
    private List<UnityEngine.Object> m_unlocks = new List<UnityEngine.Object>();

    public string PurchasableItemID { get { return m_purchasableItemId; } }

    public virtual bool IsUnlocked(UnityEngine.Object target)
    {
        return m_unlocks.Contains( target );
    }

    public bool IsOwnedAndUnlocked(UnityEngine.Object target)
    {
        return IsOwned && IsUnlocked(target);
    }

    public virtual bool IsOwned
    {
        get { return UserProfile.IsItemOwned(m_purchasableItemId); }
    }

    public virtual List<UnityEngine.Object> Unlocks
    {
        get { return m_unlocks;  }
    }
}

[Serializable]
public class UnlockableContainer : Unlockable
{
    [SerializeField]
    private List<Unlockable> m_unlockables = new List<Unlockable>();

    public override bool IsUnlocked(UnityEngine.Object target)
    {
        // True if the target is granted directly, is itself a child unlockable, or is granted by
        // any child, which may itself be a container.
        return base.IsUnlocked(target) || m_unlockables.Contains(target as Unlockable) || 
               m_unlockables.Find(u => u.IsUnlocked(target)) != null;
    }

    public override bool IsOwned
    {
        get 
        {
            return base.IsOwned || AllUnlockablesOwned;
        }
    }

    public override List<UnityEngine.Object> Unlocks
    {
        get
        {
            // Builds a new list on every call, flattening the child lists in order; duplicates are
            // kept.
            List<UnityEngine.Object> result = new List<UnityEngine.Object>(base.Unlocks);

            for (int i = 0; i < m_unlockables.Count; i++)
            {
                result.AddRange(m_unlockables[i].Unlocks);
            }
            
            return result;
        }
    }

    private bool AllUnlockablesOwned
    {
        get
        {
            // if all unlockables are owned, then the IsUnlocked calls should returns true on each subitem
            for (int i = 0; i < m_unlockables.Count; i++)
            {
                if (!m_unlockables[i].IsOwned)
                {
                    return false;
                }
            }

            // Example: two owned children and no direct unlocks give true. An empty child list, or
            // any direct unlock, gives false, so the container's own purchase decides.
            return m_unlockables.Count > 0 && base.Unlocks.Count == 0;
        }
    }
}
