/*
 * Hides the race HUD if one is in the scene, then exits; this state never shows the HUD.
 */
using UnityEngine;

public class SetRaceHUDVisibility : HSMStateBehaviour
{
    public SetRaceHUDVisibility()
    {
    }

    private void StateEnter()
    {
        RaceHUD hud = FindObjectOfType(typeof(RaceHUD)) as RaceHUD;
        if(hud != null)
        {
            hud.HideHUD();
        }
        StateRequestExit();
    }
}
