using System;
using Master.Operations;
using UnityEngine;
using Xunit;

public class RaceEndTests : IDisposable
{
    private readonly Game m_game = new Game(false);

    // the loaded challenges keep their stars: forgotten for the tests after
    public void Dispose()
    {
        ChallengeTests.FreshList();
        m_game.Dispose();
    }

    // the race (alpha_01 unless another challenge is set) driven to its end as Player's "key W 20" drives it
    private void RaceToTheEnd()
    {
        m_game.Frames(440);
        Host.PressKey(KeyCode.W, 20f);
        for (int frame = 0; !UnityEngine.Object.FindObjectOfType<ResultScreen>() && frame < 900; frame++)
        {
            m_game.Frames(1);
        }
        m_game.Frames(3);
    }

    [Fact]
    public void AFinishedChallengeCompletesItsQuest()
    {
        RaceSessionTests.EnterRace();
        QuestManager qm = QuestTests.SignedInQuestManager(m_game);
        RaceToTheEnd();

        Assert.True(RaceContext.ChallengeFinished);
        Assert.Equal(Quest.QuestState.Complete, qm.GetUserQuest(Resources.Load<Quest>("Quests/FinishFirst")).State);
    }

    [Fact]
    public void ThreeTeamStarsUnlockTheTeamsCardAndShowTheUnlockDialog()
    {
        RaceSessionTests.EnterRace();
        Collection card = Resources.Load<Collection>("Collections/card_team_alpha");
        Assert.Equal(Collection.ViewStatusLocked, card.ViewStatus);
        RaceToTheEnd();

        Assert.Equal(Collection.ViewStatusNew, card.ViewStatus);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<MessageBox>());
    }

    [Fact]
    public void NextOnTheResultScreenStartsTheNextChallenge()
    {
        RaceSessionTests.EnterRace();
        ChallengeContext.CurrentChallenge = ChallengeContext.CurrentListOfChallenges.TutorialChallenge;
        RaceToTheEnd();
        m_game.Frames(60);
        Assert.True(UICamera.Tap(GameObject.Find("Next")));
        m_game.Frames(60);

        Assert.Equal("alpha_01", ChallengeContext.CurrentChallenge.NameID);
        Assert.Equal(ERaceStates.ReadyToStart, GameSession.RaceState.State);
    }
}
