/*
 * Sets the current team to the licensed team whose name id matches the profile's last team, or to
 * m_defaultTeam when no team matches, then exits.
 */
using UnityEngine;

public class SetTeamToLast : HSMStateBehaviour
{
    [SerializeField]
    private LicensedTeamIndex m_teamIndex;

    [SerializeField]
    private LicensedTeamAsset m_defaultTeam;

    public SetTeamToLast()
    {
    }

    private void StateEnter()
    {
        string lastTeamName = UserProfile.LastTeam;       
       
        foreach (LicensedTeamAsset team in m_teamIndex.LicensedTeams)
        {
            if (team.NameID == lastTeamName)
            {
                ChallengeContext.CurrentTeam = team;
                StateRequestExit();
                // Returning here keeps the default team from overwriting the match.
                return;
            }
        }
        ChallengeContext.CurrentTeam = m_defaultTeam;
        StateRequestExit();
    }
}
