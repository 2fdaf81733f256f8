using Master.Operations;
using UnityEngine;
using Xunit;

public class RaceEndTests
{
    // alpha_01 raced to its end (Player's "key W 20")
    private static void RaceToTheEnd(Game game)
    {
        game.Frames(440);
        Host.PressKey(KeyCode.W, 20f);
        for (int frame = 0; !Object.FindObjectOfType<ResultScreen>() && frame < 900; frame++)
        {
            game.Frames(1);
        }
    }

    [Fact]
    public void AFinishedChallengeCompletesItsQuest()
    {
        using (Game game = new Game(false))
        {
            RaceSessionTests.EnterRace();
            QuestManager qm = QuestTests.SignedInQuestManager(game);
            RaceToTheEnd(game);
            game.Frames(3);

            Assert.True(RaceContext.ChallengeFinished);
            Assert.Equal(Quest.QuestState.Complete, qm.GetUserQuest(Resources.Load<Quest>("Quests/FinishFirst")).State);
        }
    }

    [Fact]
    public void NextOnTheResultScreenStartsTheNextChallenge()
    {
        using (Game game = new Game(false))
        {
            RaceSessionTests.EnterRace();
            ChallengeContext.CurrentChallenge = ChallengeContext.CurrentListOfChallenges.TutorialChallenge;
            RaceToTheEnd(game);
            game.Frames(60);
            Assert.True(UICamera.Tap(GameObject.Find("Next")));
            game.Frames(60);

            Assert.Equal("alpha_01", ChallengeContext.CurrentChallenge.NameID);
            Assert.Equal(ERaceStates.ReadyToStart, GameSession.RaceState.State);
        }
    }
}
