/*
 * Six byte-backed requirement icons numbered 0 to 5, matching QuestRewardIcon name for name.
 */
namespace MicroF1.GameData
{
    public enum QuestRequirementIcon : byte
    {
        None,
        TimeTrial,
        Flag,
        HQ,
        Component,
        Tutorial
    }
}
