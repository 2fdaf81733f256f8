/*
 * Shows the HUD root while the "go" countdown animation plays and exits when it stops. After the
 * race has started, it also follows the data context's showing flag.
 */
using Master.Operations;
using UnityEngine;

public class WaitForRaceCountdown : HSMStateBehaviour
{
	[SerializeField] private Animation m_goAnimation;
	[SerializeField] private GameObject m_hideableRoot;
	private bool m_started;
    private IRaceHUDDataContext m_dataContext;
    private bool m_showing = true;
	
	void StateEnter()
	{
        m_started = false;
        // Reset on every entry, so a previous run's started and hidden values do not carry over.
        m_showing = true;
        m_hideableRoot.SetActive(true);
        m_dataContext = GetDataProvider() as IRaceHUDDataContext;
	}
	
	void StateUpdate()
	{
        // Exits once the animation has stopped. From the update after Racing has been seen, it
        // also exits while the race state orders below Finished. No further check stops the rest
        // of this update from running.
        if (!m_goAnimation.isPlaying || (m_started && GameSession.RaceState.State < ERaceStates.Finished))
        {
            m_goAnimation.Stop();
            StateRequestExit(HsmExitReason.Normal);
        }
        // The root is toggled only when the flag changes, not every frame.
        if (m_started && m_dataContext != null && m_dataContext.IsShowing != m_showing)
        {
            m_showing = m_dataContext.IsShowing;
            m_hideableRoot.SetActive(m_showing);
        }
        // Set last, so the started checks above take effect from the next update.
        if (GameSession.RaceState.State == ERaceStates.Racing)
        {
            m_started = true;
        }
	}
}
