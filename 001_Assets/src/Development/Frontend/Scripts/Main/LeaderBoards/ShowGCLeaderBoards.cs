using UnityEngine;


public class ShowGCLeaderBoards : MonoBehaviour 
{
    private void Start()
    {
        // shown, as the result screen's leaderboards button is, only when the current challenge has a leaderboard
        Challenge challenge = ChallengeContext.CurrentChallenge;
        gameObject.SetActive(challenge != null && !string.IsNullOrEmpty(challenge.LeaderBoardID()));
    }

    private void OnClick()
    {
        // Needs both a Play Games sign-in and a non-empty Google leaderboard ID; otherwise the
        // click does nothing. The all-time scope differs from the result screen's daily view.
        if (PlayGameServices.isSignedIn() && !string.IsNullOrEmpty(Quest.GetLeaderboardIdForGoogle(ChallengeContext.CurrentChallenge.LeaderBoardID())))
        {
            PlayGameServices.setAchievementToastSettings(GPGToastPlacement.Top, 50);
            PlayGameServices.showLeaderboard(Quest.GetLeaderboardIdForGoogle(ChallengeContext.CurrentChallenge.LeaderBoardID()), GPGLeaderboardTimeScope.AllTime);
        }
    }
}
