/*
 * Tweens the high-res car's rotation back to zero, then switches the podium view selector to the
 * loading view and exits.
 */
using UnityEngine;

public class TweenFromPodiumToLoadView : HSMStateBehaviour
{
    private void StateEnter()
    {
        HighResCarIndex highResIndex    = FindObjectOfType(typeof(HighResCarIndex)) as HighResCarIndex;

        highResIndex.TweenCarRotation(Vector3.zero, OnTweenFinished);
    }

    private void OnTweenFinished(UITweener tween)
    {
        // The handler unsubscribes itself before doing anything else.
        tween.onFinished -= OnTweenFinished;

        PodiumViewSelector selector = FindObjectOfType(typeof(PodiumViewSelector)) as PodiumViewSelector;
        // Passes false to ToLoadingView.
        selector.ToLoadingView(false);

        StateRequestExit(HsmExitReason.Normal);
    }
}
