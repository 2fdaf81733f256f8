/*
 * Lazily creates one shared Unity-backed input monitor, loaded with copies of the default game
 * bindings.
 */
using UnityEngine;

class ActionManager
{
    private static InputMonitor s_instance = null;
    public static InputMonitor Instance
    {
        get
        {
			if (s_instance == null)
			{
                s_instance=new UnityInputMonitor(ActionMaps.DefaultGameActionBindings);
			}
            return s_instance;
        }
    }
}
