// Stand-in for Prime31's Google Play Game Services plug-in: the local player signs in; achievements and scores are kept in PlayerPrefs.
// The game's achievements, as the service lists them, are the ids in Achievements.txt (the game's Google Play id map).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class PlayGameServices
{
    private const string c_achievementsKey = "GPG/Achievements";
    private const string c_scoresKey = "GPG/Scores/";
    private const string c_cloudKey = "0";
    private static bool s_signedIn;
    private static bool s_refuseNextSignIn;

    public static bool isSignedIn()
    {
        return s_signedIn;
    }

    // Signs in the local player, then reloads the cloud data, which is the data kept on this machine.
    public static void authenticate()
    {
        if (s_refuseNextSignIn)
        {
            s_refuseNextSignIn = s_signedIn = false;
            GPGManager.RaiseAuthenticationFailed("the player turned the sign-in down");
            return;
        }
        s_signedIn = true;
        GPGManager.RaiseAuthenticationSucceeded(Environment.UserName);
        GPGManager.RaiseReloadDataForKeySucceeded(c_cloudKey);
    }

    // Only a test calls this: the player turns the next sign-in down.
    public static void RefuseNextSignIn()
    {
        s_refuseNextSignIn = true;
    }

    public static GPGPlayerInfo getLocalPlayerInfo()
    {
        return new GPGPlayerInfo { name = Environment.UserName };
    }

    // Toasts are not shown.
    public static void setAchievementToastSettings(GPGToastPlacement placement, int offset)
    {
    }

    // An incremental achievement of 100 steps.
    public static void incrementAchievement(string achievementId, int numSteps)
    {
        string key = c_achievementsKey + "/" + achievementId;
        PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key, 0) + numSteps);
    }

    // Every achievement of the game, with the steps kept for it.
    public static List<GPGAchievementMetadata> getAllAchievementMetadata()
    {
        List<GPGAchievementMetadata> result = new List<GPGAchievementMetadata>();
        string ids;
        using (StreamReader list = new StreamReader(typeof(PlayGameServices).Assembly.GetManifestResourceStream("Achievements.txt")))
        {
            ids = list.ReadToEnd();
        }
        foreach (string id in ids.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
        {
            double progress = Math.Min(100, PlayerPrefs.GetInt(c_achievementsKey + "/" + id, 0));
            result.Add(new GPGAchievementMetadata { achievementId = id, progress = progress, state = progress >= 100 ? GPGAchievementMetadata.Unlocked : GPGAchievementMetadata.Revealed });
        }
        return result;
    }

    // The leaderboard is printed: the score kept for it on this machine.
    public static void showLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope)
    {
        Debug.Log("Leaderboard " + leaderboardId + " (" + timeScope + "): " + PlayerPrefs.GetString(c_scoresKey + leaderboardId, "no score"));
    }

    public static void submitScore(string leaderboardId, long score)
    {
        PlayerPrefs.SetString(c_scoresKey + leaderboardId, score.ToString());
    }
}
