/*
 * Six byte-backed reward icons numbered 0 to 5, matching QuestRequirementIcon name for name.
 */
namespace MicroF1.GameData
{
    public enum QuestRewardIcon : byte
    {
        None,
        TimeTrial,
        Flag,
        HQ,
        Component,
        Tutorial
    }
}
