/*
 * Starts a modal transition on entry and exits once it reports done, or at once if no broadcaster
 * is found.
 */
using UnityEngine;
using Master.Operations;

public class BroadcastModalTransition : HSMUIStateBehaviour 
{
    private const string c_broadcasterNameKey = "Name";
    private ModalTransitionBroadcaster m_broadcaster;

    private void StateEnter()
    {
        string broadcaster = base.GetStaticStateSafe<string>(c_broadcasterNameKey, string.Empty);

        // Without a Name, the broadcaster must sit on the UIRoot object itself; with a Name, the
        // first child broadcaster whose GameObject name matches exactly is used.
        if (string.IsNullOrEmpty(broadcaster))
        {
            m_broadcaster = ClosestUIParent.GetComponent<ModalTransitionBroadcaster>();
        }
        else
        {
            ModalTransitionBroadcaster[] broadcasters = ClosestUIParent.GetComponentsInChildren<ModalTransitionBroadcaster>();
            foreach (ModalTransitionBroadcaster possibleTransitionBroadcaster in broadcasters)
            {
                if (possibleTransitionBroadcaster.name == broadcaster)
                {
                    m_broadcaster = possibleTransitionBroadcaster;
                    break;
                }
            }
        }

        if(m_broadcaster != null)
        {
            m_broadcaster.BeginTransition();
        }
        else
        {
            base.StateRequestExit(0);
        }
    }

    private void StateUpdate()
    {
        // Polled every update, so IsDone alone decides when the state leaves.
        if(m_broadcaster != null && m_broadcaster.IsDone())
        {
            base.StateRequestExit(0);
        }
    }
}
