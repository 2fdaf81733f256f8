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
}
