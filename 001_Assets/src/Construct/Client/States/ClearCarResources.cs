/*
 * On entry, releases the car references of every licensed team: both low-res variants when
 * m_lowResCars is set, otherwise only the high-res car. It then exits through exit 0.
 */
using UnityEngine;

public class ClearCarResources : HSMStateBehaviour
{
    [SerializeField] private LicensedTeamIndex m_teams;
    [SerializeField] private bool m_lowResCars = true;

    public ClearCarResources()
    {
    }

    public void StateEnter()
    {
        foreach (LicensedTeamAsset t in m_teams.LicensedTeams)
        {
            if (m_lowResCars)
            {
                t.VeryLowResCar.ClearReference();
                t.LowResCar.ClearReference();
            }
            else
            {
                t.HighResCar.ClearReference();
            }
        }

        StateRequestExit(0);
    }
}
