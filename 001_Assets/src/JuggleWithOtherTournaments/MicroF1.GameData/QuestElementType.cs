/*
 * Seven byte-backed quest element kinds numbered 0 to 6; Trigger is 0.
 */
namespace MicroF1.GameData
{
    public enum QuestElementType : byte
    {
        Trigger,
        RequirementAttribute,
        RequirementItem,
        RequirementRace,
        Reward,
        RequirementCup,
        RequirementChallengeGoal,
    }
}
