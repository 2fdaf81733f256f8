/*
 * A quest requirement judged only by star counts in the current challenge list. With no team set
 * it compares overall stars, with or without bonus, against m_requiredStars; with a team it
 * compares that team's stars. A required count of zero or less instead means no stars remain to be
 * earned. UpdateQuestProgress never reports progress, so completion is read only through
 * GetCompleted.
 */
using MicroF1.GameData;
using UnityEngine;

public class AchieveStarsCountQuestRequirement : QuestCompletionRequirement
{
    [SerializeField] private     int                 m_requiredStars;
    [SerializeField] private     LicensedTeamAsset   m_team;
    [SerializeField] private     bool                m_useBonus;

    public override bool UpdateQuestProgress( IQuestDataSource dataSource, UserQuest questData )
    {
        // Always false, so this requirement never records incremental progress.
        return false;
    }

    public override bool GetCompleted( IQuestDataSource dataSource, IConstUserQuest questData )
    {
        if( m_team == null )
        {
            // Zero or negative turns the test into one of all stars being collected.
            if( m_requiredStars <= 0 )
            {
                //  count zero stars
                return ChallengeContext.CurrentListOfChallenges.QuerryAllRemainingStars() == 0;
            }
            else
            {
                // m_useBonus chooses whether bonus stars count toward the total.
                if( m_useBonus )
                    return ChallengeContext.CurrentListOfChallenges.QuerryAllStars() >= m_requiredStars;
                else
                    return ChallengeContext.CurrentListOfChallenges.QuerryAllStarsNoBonus() >= m_requiredStars;
            }
        }
        else
        {
            // The team branch has the same zero-or-less rule, counted over that team only.
            if( m_requiredStars <= 0 )
            {
                //  count zero stars
                return ChallengeContext.CurrentListOfChallenges.QuerryTeamStarsRemaining( m_team ) == 0;
            }
            else
            {
                return ChallengeContext.CurrentListOfChallenges.QuerryTeamStars( m_team ) >= m_requiredStars;
            }
        }
    }
}
