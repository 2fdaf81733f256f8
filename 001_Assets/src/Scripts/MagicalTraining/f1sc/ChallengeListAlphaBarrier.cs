using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Responsible for fading challenge panel alpha based on items which move world space position passed the types alpha barrier point
/// Also responsible for other alpha based barrier left/right positions as a fade tool.
/// </summary>
public class ChallengeListAlphaBarrier : MonoBehaviour
{
    [SerializeField]
    private Transform m_alphaBarrierPoint;
    [SerializeField]
    private Transform m_alphaBarrierPointRight;
    /// <summary>
    /// Both lists are filled together by AddChallengePanel and emptied together by ClearPanels. The
    /// low spec pass reads only m_challengePanels, and the high spec pass reads only
    /// m_challengeUIPanels.
    /// </summary>
    private List<ChallengePanel> m_challengePanels = new List<ChallengePanel>();
    private List<UIPanel> m_challengeUIPanels = new List<UIPanel>();
    
    /// <summary>
    /// Purges the list of challenge panels that exist in the system.
    /// </summary>
    public void ClearPanels()
    {
        this.m_challengePanels.Clear();
        this.m_challengeUIPanels.Clear();
    }

    /// <summary>
    /// Adds a challeng panel to the list of panels that is updated.
    /// </summary>
    /// <param name="panel">Panel.</param>
    public void AddChallengePanel(GameObject panel)
    {
        this.m_challengePanels.Add(panel.GetComponent<ChallengePanel>());
        this.m_challengeUIPanels.Add(panel.GetComponent<UIPanel>());
    }

    /// <summary>
    /// Late upper as we set the position of all panels at update and readjust our alpha after.
    /// </summary>
    void LateUpdate()
    {
        // The setting is read every frame, so a change of performance settings takes effect on the
        // next LateUpdate without registering the panels again.
        if (ScaledPerformanceManager.CurrentSettings.EnableUIChallengePanelDisabling)
        {
            DoLowSpecPanelUpdate();
        }
        else
        {
            DoHighSpecPanelUpdate();
        }
    }

    /// <summary>
    /// Performs low spec updates.
    /// </summary>
    private void DoLowSpecPanelUpdate()
    {
        for (int i = 0; i < this.m_challengePanels.Count; i++)
        {
            ChallengePanel challengePanel = this.m_challengePanels[i];

            // If panel is outside of bounds disable it
            if (challengePanel.gameObject.transform.position.x < m_alphaBarrierPoint.transform.position.x || challengePanel.gameObject.transform.position.x > m_alphaBarrierPointRight.transform.position.x)
            {
                // The activeSelf checks mean SetActive is called only when the state actually
                // changes, not every frame.
                if (challengePanel.ChildToDisable.activeSelf)
                {
                    challengePanel.ChildToDisable.SetActive(false);
                }
            }
            else // re-enable offscreen objects
            {
                if (!challengePanel.ChildToDisable.activeSelf)
                {
                    challengePanel.ChildToDisable.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Performs higher spec updates.
    /// </summary>
    private void DoHighSpecPanelUpdate()
    {
        for (int i = 0; i < this.m_challengeUIPanels.Count; i++)
        {
            UIPanel challengeUIPanel = this.m_challengeUIPanels[i];

            // This pass tests only the left barrier. Panels beyond the right point keep their
            // alpha.
            if (challengeUIPanel.gameObject.transform.position.x < m_alphaBarrierPoint.transform.position.x)
            {
                // The exact comparisons mean the children are walked only on a 1 to 0 or 0 to 1
                // transition. A panel left at any other alpha is never touched by this pass.
                if (challengeUIPanel.alpha == 1.0f)
                {
                    // Disable self
                    challengeUIPanel.alpha = 0.0f;
                    // GetComponentsInChildren also returns the panel's own UIPanel, so the panel
                    // is set again inside the loop.
                    UIPanel[] panelInfo = challengeUIPanel.GetComponentsInChildren<UIPanel>();

                    // Disable children
                    for (int panelCount = 0; panelCount < panelInfo.Length; panelCount++)
                    {
                        UIPanel panel = panelInfo[panelCount];
                        panel.alpha = 0.0f;
                    }
                }
            }
            else
            {
                if (challengeUIPanel.alpha == 0.0f)
                {
                    // Enable self
                    challengeUIPanel.alpha = 1.0f;
                    UIPanel[] panelInfo = challengeUIPanel.GetComponentsInChildren<UIPanel>();

                    // Enable children
                    for (int panelCount = 0; panelCount < panelInfo.Length; panelCount++)
                    {
                        UIPanel panel = panelInfo[panelCount];
                        panel.alpha = 1.0f;
                    }
                }
            }
        }
    }
}
