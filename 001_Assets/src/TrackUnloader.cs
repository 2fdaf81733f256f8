/*
 * Destroys every direct child of TrackRoot, unloads the current track resource and then exits the
 * state.
 */
using UnityEngine;

public class TrackUnloader : HSMStateBehaviour
{
    private void StateEnter()
    {
        Transform trackRoot             = GameObject.Find("TrackRoot").transform;
        LightProbeGroup lightProbeGroup = trackRoot.GetComponentInChildren<LightProbeGroup>();

        // Destroy is deferred to the end of the frame, so removing children during this loop does
        // not disturb the iteration.
        foreach (Transform track in trackRoot)
        {
            Destroy(track.gameObject);
        }

        ChallengeContext.CurrentTrack.Unload();

        StateRequestExit(HsmExitReason.Normal);
    }
}
