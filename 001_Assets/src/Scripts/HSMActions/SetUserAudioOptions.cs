/*
 * Applies the user profile's music and sound settings to the audio manager, then leaves at once by
 * exit 0.
 */
using UnityEngine;

public class SetUserAudioOptions : HSMStateBehaviour
{
    private void StateEnter()
    {
        Set();
        StateRequestExit(0);
    }

    public static void Set()
    {
        AudioManager.MuteMusic(!UserProfile.IsMusicOn || UserProfile.MuteMusicOverride);
        AudioManager.MuteSound(!UserProfile.IsSoundOn || UserProfile.MuteMusicOverride);
    }
}
