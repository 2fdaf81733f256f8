/*
 * Gold is 1 and XP is 2; no member is 0, so a default value matches neither.
 */
namespace MicroF1.GameData
{
    public enum RewardCurrencyType
    {
        Gold = 1,
        XP
    }
}
