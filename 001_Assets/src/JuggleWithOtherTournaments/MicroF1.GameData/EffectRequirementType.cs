/*
 * Three int-backed requirement kinds, numbered 0 to 2 in declared order.
 */
namespace MicroF1.GameData
{
    public enum EffectRequirementType
    {
        FinishingPosition,
        RaceTargetMet,
        FastestLap
    }
}
