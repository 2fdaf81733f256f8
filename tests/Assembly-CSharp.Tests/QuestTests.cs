using MicroF1.GameData;
using UnityEngine;
using Xunit;

public class QuestTests
{
    // The core scene's quest manager, synchronised as AuthenticateToSocialPlatform does once the player has signed in.
    internal static QuestManager SignedInQuestManager(Game game)
    {
        game.Frames(2);
        QuestManager qm = Object.FindObjectOfType<QuestManager>();
        PlayGameServices.authenticate();
        qm.SynchronizeToGooglePlayGameServices(PlayGameServices.getAllAchievementMetadata());
        game.Frames(2);
        return qm;
    }

    [Fact]
    public void EarningTheFundsCompletesTheDemoQuestWhichGrantsItsRewardAndStartsTheNext()
    {
        using (Game game = new Game())
        {
            QuestManager qm = SignedInQuestManager(game);
            Quest earn = Resources.Load<Quest>("Quests/DemoEarnFunds");
            int funds = DemoQuestFundsDataSource.Instance.Funds;

            Host.TypeText("GiveFunds 9\n");
            game.Frames(3);
            Assert.Equal(Quest.QuestState.Active, qm.GetUserQuest(earn).State);

            Host.TypeText("GiveFunds 1\n");
            game.Frames(3);
            Assert.Equal(Quest.QuestState.Complete, qm.GetUserQuest(earn).State);
            Assert.Equal(funds + 10 + 5, DemoQuestFundsDataSource.Instance.Funds);
            Assert.Equal(Quest.QuestState.Active, qm.GetUserQuest(Resources.Load<Quest>("Quests/DemoEarnMore")).State);
        }
    }

    [Fact]
    public void AQuestCompletedFromANewProfileIncrementsItsAchievementOnGooglePlay()
    {
        string webHost = Host.WebHost;
        using (Game game = new Game())
        {
            Host.WebHost = "http://127.0.0.1:9"; // the network is reachable: achievements are reported only then
            game.ToMenu();
            ChallengeContext.CurrentChallenge = Resources.Load<Challenge>("ChallengeContext/Challenges/beta_01");
            ChallengeContext.UpdateStars(3);
            game.Frames(3);

            Assert.Equal(100, PlayerPrefs.GetInt("GPG/Achievements/GOOGLE_PLAY_ACHIEVEMENT_ID_01", 0));
        }
        Host.WebHost = webHost;
    }
}
