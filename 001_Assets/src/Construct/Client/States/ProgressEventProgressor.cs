/*
 * Exits the state when a progress event fires from a hook under the closest UI parent whose object
 * name matches the EntityName value read at load. Hooks are subscribed on entry, inactive ones
 * included. On exit they are unsubscribed and the list is cleared, so repeated entries do not
 * stack handlers. Every step is protected virtual, so a subclass can override it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProgressEventProgressor : HSMUIStateBehaviour
{
    private const string c_buttonStaticStateKey = "EntityName";
    
    private string m_entityNameToUse;
    private List<HSMProgressEventHook> m_progressHooks = new List<HSMProgressEventHook>();

    public ProgressEventProgressor()
    {
    }

    protected virtual void StateLoaded()
    {
        m_entityNameToUse = GetStaticState(c_buttonStaticStateKey);
    }

    protected virtual void StateEnter()
    {
        // With no name or no UI parent, nothing is subscribed, so this state never requests its
        // own exit.
        if(m_entityNameToUse != null && ClosestUIParent != null)
        {
            HSMProgressEventHook[] hooks = ClosestUIParent.GetComponentsInChildren<HSMProgressEventHook>(true);
            foreach(HSMProgressEventHook hook in hooks)
            {
                if(hook.name == m_entityNameToUse)
                {
                    m_progressHooks.Add(hook);
                    hook.OnProgress += OnProgress;
                }
            }
        }
    }

    protected virtual bool StateExit()
    {
        foreach(HSMProgressEventHook hook in m_progressHooks)
        {
            hook.OnProgress -= OnProgress;
        }
        m_progressHooks.Clear();
        return true;
    }

    protected virtual void OnProgress(GameObject progressHook, GameObject generator, object userdata)
    {
        StateRequestExit();
    }
}
