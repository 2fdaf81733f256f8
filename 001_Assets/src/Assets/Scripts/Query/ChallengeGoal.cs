/// <summary>
/// A challenge goal's name ID and target, interpreted per GoalModeType.
/// </summary>
[System.Serializable]
public class ChallengeGoal
{
    public enum GoalModeType
    {
        Position,
        Duel,
        Time,
        Qualification,
        LapTime,
        Overtake
    }

    public string NameID;
    public int GoalTarget;
}
