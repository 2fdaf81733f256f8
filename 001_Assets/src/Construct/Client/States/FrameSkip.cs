/*
 * Waits for one update after entry, then exits through exit 0, which delays the flow by a frame.
 */
using UnityEngine;

public class FrameSkip : HSMStateBehaviour
{
    public FrameSkip()
    {
    }

    private void StateUpdate()
    {
        StateRequestExit(0);
    }

    private bool StateExit()
    {
        return true;
    }
}
