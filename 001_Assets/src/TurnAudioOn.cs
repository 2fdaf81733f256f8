using UnityEngine;

/// <summary>
/// Turns the global audio volume on while this state is active and mutes it when the state exits.
/// </summary>
public class TurnAudioOn : HSMStateSlave
{
    private void StateEnter()
    {
        AudioListener.volume = 1.0f;
    }

    private void StateExit()
    {
        AudioListener.volume = 0.0f;
    }
}
