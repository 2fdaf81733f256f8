using Master.Operations;
using MicroF1.GameData;
using UnityEngine;
using Xunit;

public class ChallengeTests
{
    // Every challenge's records forgotten, as ResetChallengePersonalBest does for one.
    internal static ChallengeList FreshList()
    {
        ChallengeList list = ChallengeContext.CurrentListOfChallenges;
        foreach (Challenge c in list.Challenges)
        {
            c.ResetChallengeRecords();
        }
        list.TutorialChallenge.ResetChallengeRecords();
        return list;
    }

    private static Challenge Get(string name)
    {
        return Resources.Load<Challenge>("ChallengeContext/Challenges/" + name);
    }

    // The end of a one-lap time trial, as WaitForChallengeComplete reports the local user's result.
    private static int Finish(Challenge challenge, int lapTime)
    {
        ChallengeContext.CurrentChallenge = challenge;
        RaceResult result = new RaceResult { State = UserRaceFinishReason.Finished, CompletedLapsCount = 1, FastestLap = lapTime };
        int stars = 0;
        for (int i = 0; i < challenge.Goals.Count; i++)
        {
            stars += ChallengeContext.CurrentChallengeInstance.IsGoalAchieved(i, null, result) ? 1 : 0;
        }
        ChallengeContext.UpdatePersonalBest(result);
        ChallengeContext.UpdateStars(stars);
        return stars;
    }

    [Fact]
    public void AResultMeetingTwoGoalsStoresTwoStarsAndTheBestAndAWorseOneLeavesThem()
    {
        using (Game game = new Game())
        {
            FreshList();
            Challenge challenge = Get("beta_01");

            Assert.Equal(2, Finish(challenge, 20000));
            Assert.Equal(1, Finish(challenge, 26000));

            Assert.Equal(2, PlayerPrefs.GetInt(challenge.StorageKey + "_S", 0));
            Assert.Equal(20000, challenge.BestGoal);
        }
    }

    [Fact]
    public void TheNextChallengeSkipsALockedOne()
    {
        using (Game game = new Game())
        {
            ChallengeList list = FreshList();
            Assert.Null(list.GetNextChallenge(Get("alpha_01")));

            Finish(Get("beta_01"), 20000);

            Assert.Same(Get("alpha_03"), list.GetNextChallenge(Get("alpha_01")));
        }
    }

    [Fact]
    public void ATeamCardUnlocksWithItsTeamStarsAndKeepsItsViewStatus()
    {
        using (Game game = new Game())
        {
            ChallengeList list = FreshList();
            Collection card = CollectionContext.TeamCollections.QueryCollectionByID("card_team_beta");
            Assert.False(card.IsUnlocked(list.QuerryAllStars(), list.QuerryTeamStars(card.LicensedTeam)));

            Finish(Get("beta_01"), 16000);
            Assert.True(card.IsUnlocked(list.QuerryAllStars(), list.QuerryTeamStars(card.LicensedTeam)));
            card.SetViewStatus(Collection.ViewStatusNew);

            Assert.Equal(Collection.ViewStatusNew, UserProfile.GetInt("collections/card_team_beta_team_beta", Collection.ViewStatusLocked));
            Assert.True(CollectionContext.TeamCollections.QueryViewStatus());
        }
    }

    [Fact]
    public void ACompletedQuestIsSavedThroughTheProfileAndRestoredAtTheNextStart()
    {
        Quest earn = Resources.Load<Quest>("Quests/DemoEarnFunds");
        string data;
        using (Game game = new Game())
        {
            QuestTests.SignedInQuestManager(game);
            Host.TypeText("GiveFunds 10\n");
            game.Frames(3);
            data = Host.PersistentDataPath;
            Assert.StartsWith(earn.UniqueID + ",Complete]", PlayerPrefs.GetString("QuestManager/UserData_" + earn.UniqueID));
        }
        using (Game game = new Game(false))
        {
            Host.PersistentDataPath = data;
            Host.LoadScene(Scenes.First, false);
            game.Frames(3);

            Assert.Equal(Quest.QuestState.Complete, Object.FindObjectOfType<QuestManager>().GetUserQuest(earn).State);
        }
    }

    [Fact]
    public void AnAchievementCompleteOnGooglePlayCompletesItsQuest()
    {
        using (Game game = new Game())
        {
            FreshList();
            PlayGameServices.incrementAchievement("GOOGLE_PLAY_ACHIEVEMENT_ID_01", 100);

            QuestManager qm = QuestTests.SignedInQuestManager(game);

            Assert.Equal(Quest.QuestState.Complete, qm.GetUserQuest(Resources.Load<Quest>("Quests/StarsFirst")).State);
        }
    }
}
