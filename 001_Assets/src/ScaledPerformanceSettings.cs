/*
 * Holds quality switches for one performance target. The first five flags default to false and the
 * rest default to on, so a freshly created instance keeps the full-cost options.
 */
using UnityEngine;

public class ScaledPerformanceSettings : ScriptableObject
{
	public bool EnableReducedPhysics;
    public bool EnableLowResCars;
    public bool EnableUIChallengePanelDisabling;
    public bool EnableLowResTracks;
    public bool EnableSoftStopScreen;

    public bool PostFXEnabled = true;
    public float CarAudioUpdateRate = 0.1f;
    public bool CarAnimateWheels = true;
    public bool EnableFrontendReflection = true;
    public bool EnableLightFlares = true;
    public bool CarEngineAudioEnabled = true;
    public bool CarSurfaceAudioEnabled = true;
    public bool EnablePulsingHUDStars = true;
    public bool EnableHUDTickerDropShadow = true;
    public bool EnableParticleEffects = true;
    public bool EnableOtherCarAudio = true;
    public bool EnableUIColourTweens = true;
    public bool EnableCarShadow = true;
};
