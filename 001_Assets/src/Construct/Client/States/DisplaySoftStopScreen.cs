/*
 * Shows a high-priority modal message with a tap-to-continue prompt and exits when the user taps
 * it. On the first visit no key is stored, so the state waits for the tap, which then writes the
 * key. On later visits the key exists, and the dialog also closes itself after m_timeoutSeconds.
 * If no prefab is set, the state exits at once.
 */
using UnityEngine;

public class DisplaySoftStopScreen : HSMStateBehaviour
{
    [SerializeField]
    private PrefabResource m_softStopScreen;

    [SerializeField]
    private string m_storageKey = "Config/StopScreenShown";

    [SerializeField]
    private string m_messageToUser = "id_softStopScreen";

    [SerializeField]
    private float m_timeoutSeconds = 10.0f;

    private bool m_softStopShown;
    private float m_time;
    private IClientModalInstance m_instance;

    private void StateEnter()
    {
        if(m_softStopScreen != null)
        {
            MessageBox.MessageBoxData data = new MessageBox.MessageBoxData();
            data.Body = m_messageToUser;
            data.Dismiss = "id_taptocontinue";
            m_instance = ModalSystem.ShowModalDialog(m_softStopScreen, ModalSystem.ModalPriority.High, data, OnTap);
        }
        else
        {
            StateRequestExit();
        }
        
        // This is read after the dialog opens but before any tap, so it reflects only earlier
        // visits.
        m_softStopShown = UserProfile.HasKey(m_storageKey);
        m_time = m_timeoutSeconds;
    }

    private void StateUpdate()
    {
        if(m_softStopShown)
        {
            // Counts down in scaled frame time, so the timeout follows Time.timeScale.
            m_time -= Time.deltaTime;
            if(m_time <= 0.0f)
            {
                if(m_instance != null)
                {
                    ModalSystem.DismissModal(m_instance);
                }
                StateRequestExit();
            }
        }
    }

    private void OnTap(IClientModalInstance instance)
    {
        if(!m_softStopShown)
        {
            UserProfile.SetInt(m_storageKey, 1);
        }
        StateRequestExit();
    }
}
