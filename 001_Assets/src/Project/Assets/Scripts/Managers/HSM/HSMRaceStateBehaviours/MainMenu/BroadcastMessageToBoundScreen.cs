/*
 * Reads a message name and optional argument from the state's static data on load, then on entry
 * broadcasts the message down the closest UIRoot with no receiver required, and exits.
 */
using UnityEngine;

public class BroadcastMessageToBoundScreen : HSMUIStateBehaviour
{
    private const string c_broadcastMessageKey = "Message";
    private const string c_argumentKey = "Argument";

    private string m_broadcastMessageName;
    private string m_messageArgument;

    private void StateLoaded()
    {
        m_broadcastMessageName = base.GetStaticState(c_broadcastMessageKey);
        m_messageArgument = base.GetStaticStateSafe<string>(c_argumentKey, string.Empty);
    }

    private void StateEnter()
    {
        // With no Message key nothing is sent, but the state still exits.
        if (m_broadcastMessageName != null)
        {
            ClosestUIParent.BroadcastMessage(m_broadcastMessageName, m_messageArgument, SendMessageOptions.DontRequireReceiver);
        }

        base.StateRequestExit(0);
    }
}
