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
        m_game.Frames(150); // the stars, then the share popup
        Assert.True(UICamera.Tap(GameObject.Find("DismissButton"))); // the unlock dialog, then the share popup over the screen
        m_game.Frames(30);
        Assert.True(UICamera.Tap(GameObject.Find("CloseButton")));
        m_game.Frames(30);
        Assert.True(UICamera.Tap(GameObject.Find("Next")));
        m_game.Frames(60);

        Assert.Equal("alpha_01", ChallengeContext.CurrentChallenge.NameID);
        Assert.Equal(ERaceStates.ReadyToStart, GameSession.RaceState.State);
        // the last race's RaceAudioMute went with its race logic: the grandstand's airhorn is heard again
        Assert.Equal(1f, GameObject.Find("TrackAudio/Grandstand/Airhorn").GetComponent<AudioSource>().volume);
        // and its own grid start, at once, and its own car's surface sound (none of the last car's parameters)
        string next = m_game.Output.Substring(m_game.Output.LastIndexOf("NextShutdownGameSession"));
        Assert.Contains("Audio: PlayOneShot Grid_Go on OneShot, volume 1" + Environment.NewLine, next);
        Assert.Contains("Fabric: PlaySound Surfaces/Surface on PlayerCar(Clone) -> 1 playing, volume 1" + Environment.NewLine, next);
    }

    [Fact]
    public void RetryInThePauseMenuRestartsTheRaceFromTheGridAndQuitEndsIt()
    {
        RaceSessionTests.EnterRace();
        m_game.Frames(440);
        Host.PressKey(KeyCode.W, 3f);
        m_game.Frames(90);
        GameObject car = GameSession.Users.LocalUser.CarPointer;
        Assert.True(UICamera.Tap(GameObject.Find("PauseButton")));
        m_game.Frames(30);
        Assert.True(UICamera.Tap(GameObject.Find("RetryButton")));
        m_game.Frames(150);
        Assert.True(Vector3.Distance(GameObject.Find("Grid2").transform.position, car.transform.position) < 1f);
        m_game.Frames(400); // the intro fly-through and the countdown again

        Assert.Equal(1, RaceSessionContext.RetryCount);
        Assert.Equal(ERaceStates.Racing, GameSession.RaceState.State);
        Assert.True(UICamera.Tap(GameObject.Find("PauseButton")));
        m_game.Frames(30);
        Assert.True(UICamera.Tap(GameObject.Find("QuitButton")));
        m_game.Frames(90);

        Assert.True(RaceSessionContext.QuitPressed);
        Assert.False(GameSession.IsValid);
        Assert.Contains("HSM exit Race/TrackUnloader", m_game.Output);
    }
}
