using Fabric;
using UnityEngine;

/// <summary>
/// Centralize interactions from our game to the sound middleware/engine
/// </summary>
public static class AudioManager
{
    #region Volume
    /// <summary>
    /// Both Fabric managers must exist. Until then, every call in this class does nothing.
    /// </summary>
    private static bool FabricIsNull
    {
        get
        {
            return EventManager.Instance == null || FabricManager.Instance == null;
        }
    }

    private static EventManager FabricInstance
    {
        get
        {
            return EventManager.Instance;
        }
    }

    /// <summary>
    /// Muted or unmuted sound (except music)
    /// </summary>
    /// <param name="mute">If set to <c>true</c> mute.</param>
    public static void MuteSound(bool mute)
    {
        if (!FabricIsNull)
        {
            if (mute)
            {
                // Muting sets the SFX and UI buses to volume 0, and music is left alone. Unmuting
                // sets them to 1.0, not to any earlier level.
                FabricInstance.PostEvent("SFX", EventAction.SetVolume, 0.0f, null);
                FabricInstance.PostEvent("UI", EventAction.SetVolume, 0.0f, null); 
            }
            else
            {
                FabricInstance.PostEvent("SFX", EventAction.SetVolume, 1.0f, null);
                FabricInstance.PostEvent("UI", EventAction.SetVolume, 1.0f, null);
            }
        }
    }
    
    /// <summary>
    /// Muted or unmuted music or both.
    /// </summary>
    /// <param name="mute">If set to <c>true</c> mute.</param>
    public static void MuteMusic(bool mute)
    {
        if (!FabricIsNull)
        {
            if (mute)
            {
                // Both music buses are always set together, so neither keeps playing when the
                // other is muted.
                FabricInstance.PostEvent("FE_Music", EventAction.SetVolume, 0.0f, null);
                FabricInstance.PostEvent("RS_Music", EventAction.SetVolume, 0.0f, null);
            }
            else
            {
                FabricInstance.PostEvent("FE_Music", EventAction.SetVolume, 1.0f, null);
                FabricInstance.PostEvent("RS_Music", EventAction.SetVolume, 1.0f, null);
            }
        }
    }
    #endregion

    #region Playing a sound
    /// <summary>
    /// Play a sound event
    /// </summary>
    /// <param name="sfx">the sound to play</param>
    public static void PlaySound(string sfx)
    {
        AudioManager.PlaySound(sfx, null);
    }

    /// <summary>
    /// Play a sound event
    /// </summary>
    /// <param name="sfx">the sound to play</param>
    /// <param name="owner">game object that holds the sounds</param>
    public static void PlaySound(string sfx, GameObject owner)
    {
        if (!FabricIsNull)
        {
			// A null owner posts the event without a game object.
			FabricInstance.PostEvent(sfx, EventAction.PlaySound, null, owner);  
        }
    }

    /// <summary>
    /// Stop a sound event from playing
    /// </summary>
    /// <param name="sfx">the sound to stop</param>
    public static void StopSound(string sfx)
    {
        AudioManager.StopSound(sfx, null);
    }

    /// <summary>
    /// Stop a sound event from playing
    /// </summary>
    /// <param name="sfx">the sound to stop</param>
    /// <param name="owner">game object providing the sound</param>
    public static void StopSound(string sfx, GameObject owner)
    {
        if (!FabricIsNull)
        {
            FabricInstance.PostEvent(sfx, EventAction.StopSound, null, owner);
        }
    }
    #endregion

    // ------------------------------
    #region Sound modulation

    public static void UpdateSound(string sfx, string parameter, float value)
    {
        AudioManager.UpdateSound(sfx, parameter, value, null);
    }

    public static void UpdateSound(string sfx, string parameter, float value, GameObject owner)
    {
        if (!FabricIsNull)
        {
            // The parameter goes to the named event on the given owner; a null owner is passed as
            // is.
            FabricInstance.SetParameter(sfx, parameter, value, owner);
        }
    }
    #endregion

    // ------------------------------
    #region Specific volume control

    public static void SetSoundVolume(string sfx, float volume)
    {
        if (!FabricIsNull)
        {
            // The volume is passed through as given, with no clamping.
            FabricInstance.PostEvent(sfx, EventAction.SetVolume, volume, null);
        }
    }
    #endregion
}
