/*
 * Removes every lightmap from the scene on entry, then exits at once through exit 0.
 */
using UnityEngine;

public class ClearLightmaps : HSMStateBehaviour
{
    public ClearLightmaps()
    {
    }

    private void StateEnter()
    {
        LightmapSettings.lightmaps = new LightmapData[0];
        StateRequestExit(0);
    }
}
