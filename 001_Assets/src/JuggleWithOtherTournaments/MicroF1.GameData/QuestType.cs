/*
 * Three byte-backed quest kinds; Achievement is 0 and the default.
 */
namespace MicroF1.GameData
{
    public enum QuestType : byte
    {
        Achievement,
        Quest,
        LicensedCard,
    }
}
