/*
 * Forwards a repopulate request to the target challenge scroll list, but only while that list's
 * object is inactive in the hierarchy.
 */
using UnityEngine;

public class RepopulateChallengePanelRelay : MonoBehaviour
{
    [SerializeField]
    private ChallengeScrollList m_target;

    public void RepopulateChallengePanels()
    {
        if (!m_target.gameObject.activeInHierarchy)
        {
            m_target.RepopulateChallengePanels();
        }
    }
}
