/*
 * On entry, switches the podium to its loading view if there is one. It then brings the high-res
 * car camera forward and enables it, along with any background camera, limits the podium camera to
 * the Default layer and exits through exit 0.
 */
using UnityEngine;

public class PrepareFrontendCarForLoad : HSMStateBehaviour
{
    public PrepareFrontendCarForLoad()
    {
    }

    public void StateEnter()
    {
        HighResCarIndex carIndex = FindObjectOfType(typeof(HighResCarIndex)) as HighResCarIndex;
        PodiumViewSelector podiumView = FindObjectOfType(typeof(PodiumViewSelector)) as PodiumViewSelector;
        if (podiumView != null)
        {
            podiumView.ToLoadingView();
        }

        // Depth 98 draws this camera after every camera with a lower depth.
        carIndex.CarCamera.depth = 98;
        carIndex.CarCamera.enabled = true;

        if (carIndex.BGCamera != null)
        {
            carIndex.BGCamera.enabled = true;
        }

        if (carIndex.PodiumCamera != null)
        {
            // The mask holds a single bit, so every layer except Default is culled.
            carIndex.PodiumCamera.GetComponent<Camera>().cullingMask = 1 << LayerMask.NameToLayer("Default");
        }

        StateRequestExit(0);
    }
}
