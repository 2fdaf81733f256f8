using UnityEngine;

// The screen post-effects of a camera (the cinematic FX camera): on only where the performance tier allows post effects.
public class ScreenFx : MonoBehaviour
{
    private void Start()
    {
        enabled = ScaledPerformanceManager.CurrentSettings.PostFXEnabled;
    }
}
