/*
 * Finds a named object under the closest UI parent, plays a tween component of a configured type
 * on it, and exits when that tween finishes. The object name, tween type and direction come from
 * static state. StateExit unsubscribes and clears the tween reference, so a later entry searches
 * again.
 */
using System;
using UnityEngine;

public class TriggerAndWaitForNGUITween : HSMUIStateBehaviour
{
    private const string c_objectNameStaticStateKey = "ObjectName";
    private const string c_typeNameStaticStateKey = "TypeName";
    private const string c_forwardStaticStateKey = "Forward";

    private Type m_tweenerType;
    private string m_objectName;
    private UITweener m_tweener;
    private bool m_forward = true;

    private void StateLoaded()
    {
        // Without an object name, StateEnter does nothing, so no tween finishes this state.
        m_objectName    = GetStaticState(c_objectNameStaticStateKey);
        // Defaults to any UITweener.
        m_tweenerType   = GetStaticStateSafe<Type>(c_typeNameStaticStateKey, typeof(UITweener));
        m_forward       = GetStaticStateSafe(c_forwardStaticStateKey, true);
    }

    private void StateEnter()
    {
        if (m_objectName != null && ClosestUIParent != null)
        {
            // The search stops at the first object with the right name that also has a tween of
            // the configured type. A matching name without such a tween keeps the search going.
            UnityHierarchyTraversal.DepthFirstPreRecurseFind
                (
                    ClosestUIParent.transform, 
                    (t) => 
                    {
                        if (t.name == m_objectName)
                        {
                            m_tweener = t.GetComponent(m_tweenerType) as UITweener; 
                            return (m_tweener != null);
                        }
                        return false;
                    }
                );

            if (m_tweener != null)
            {
                m_tweener.Play(m_forward);
                // Reset follows Play, so the tween starts over from its beginning for the chosen
                // direction.
                m_tweener.Reset();
                // Subscribed after playing; OnTweenFinished requests the exit.
                m_tweener.onFinished += OnTweenFinished;
            }
        }
    }

    private bool StateExit()
    {
        if (m_tweener != null)
        {
            m_tweener.onFinished -= OnTweenFinished;
        }

        // Cleared so that a later StateEnter searches again.
        m_tweener = null;

        return true;
    }

    private void OnTweenFinished(UITweener tween)
    {
        StateRequestExit(HsmExitReason.Normal);
    }
}
