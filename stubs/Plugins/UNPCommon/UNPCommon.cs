// Stand-in for the native UNP plug-ins' UNPCommon: the host has no device volume of its own, so the volume heard is the game's.
using UnityEngine;

public static class UNPCommon
{
    public static float Volume()
    {
        return AudioListener.volume;
    }
}
