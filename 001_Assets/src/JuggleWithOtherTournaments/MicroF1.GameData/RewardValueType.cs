/*
 * Members are numbered 1 to 7; no member is 0, so a default value matches none.
 */
namespace MicroF1.GameData
{
    public enum RewardValueType
    {
        BaseValue = 1,
        Class,
        Position,
        Level,
        Objective,
        EventBonus,
        PromoBonus
    }
}
