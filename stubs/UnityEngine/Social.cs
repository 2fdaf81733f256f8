// Stand-in for Unity's Social API: the active platform (Game Center); there is no screen, so its leaderboard UI is only named.
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

namespace UnityEngine
{
    public static class Social
    {
        public static ISocialPlatform Active { get; } = new GameCenterPlatform();
    }

    namespace SocialPlatforms
    {
        public enum TimeScope
        {
            Today,
            Week,
            AllTime
        }

        public interface ISocialPlatform
        {
            void ShowLeaderboardUI();
        }

        namespace GameCenter
        {
            public class GameCenterPlatform : ISocialPlatform
            {
                public void ShowLeaderboardUI()
                {
                    Debug.Log("Game Center leaderboards");
                }

                public static void ShowLeaderboardUI(string leaderboardID, TimeScope timeScope)
                {
                    Debug.Log("Game Center leaderboard " + leaderboardID + " (" + timeScope + ")");
                }
            }
        }
    }
}
