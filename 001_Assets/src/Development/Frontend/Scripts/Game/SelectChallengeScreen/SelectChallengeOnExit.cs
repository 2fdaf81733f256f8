/*
 * Clears the current challenge on state entry. On exit, if nothing has set one meanwhile, the
 * challenge of the first non-null checked checkbox becomes current, so the earliest checkbox wins
 * when several are checked.
 */
using UnityEngine;

public class SelectChallengeOnExit : HSMStateSlave
{

    [SerializeField]
    private ChallengeDataCheckbox[] m_checkboxes;

    void StateEnter()
    {
        ChallengeContext.CurrentChallenge = null;	
    }

    void StateExit()
    {
        if (ChallengeContext.CurrentChallenge == null) 
        {
            for (int i = 0; i < m_checkboxes.Length; i++) 
            {
                if (m_checkboxes[i] != null && m_checkboxes[i].IsChecked) 
                {
                    ChallengeContext.CurrentChallenge = m_checkboxes[i].Challenge;
                    break;
                }
            }
        }
    }
	
}
