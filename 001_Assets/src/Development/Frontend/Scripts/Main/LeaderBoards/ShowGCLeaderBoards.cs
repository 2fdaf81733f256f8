using UnityEngine;


public class ShowGCLeaderBoards : MonoBehaviour 
{
    private void OnClick()
    {
        if (PlayGameServices.isSignedIn() && !string.IsNullOrEmpty(Quest.GetLeaderboardIdForGoogle(ChallengeContext.CurrentChallenge.LeaderBoardID())))
        {
            PlayGameServices.setAchievementToastSettings(GPGToastPlacement.Top, 50);
            PlayGameServices.showLeaderboard(Quest.GetLeaderboardIdForGoogle(ChallengeContext.CurrentChallenge.LeaderBoardID()), GPGLeaderboardTimeScope.AllTime);
        }
    }
}
