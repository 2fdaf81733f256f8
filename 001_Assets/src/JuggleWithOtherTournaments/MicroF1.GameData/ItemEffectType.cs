/*
 * Byte-backed item effect kinds numbered 0 to 11; most of them carry EnumValueMinMax(0, 75)
 * metadata.
 */
namespace MicroF1.GameData
{
    public enum ItemEffectType : byte
    {
        [EnumValueMinMax(0, 75)] GoldRaceReward,
        [EnumValueMinMax(0, 75)] TPRaceReward,
        [EnumValueMinMax(0, 75)] DriverXPRaceReward,
        [EnumValueMinMax(0, 75)] ItemGoldCostReduction,
        [EnumValueMinMax(0, 75)] ItemStaffCostReduction,
        [EnumValueMinMax(0, 75)] ItemTimeCostReduction,
        [EnumValueMinMax(0, 75)] StaffCountBonus,
        /// <summary>
        /// HandlingKERS (7) and HandlingDownforce (8) carry no EnumValueMinMax pair, unlike the
        /// members around them.
        /// </summary>
        HandlingKERS,
        HandlingDownforce,
        [EnumValueMinMax(0, 75)] ItemUpgradeGoldCostReduction,
        [EnumValueMinMax(0, 75)] ItemUpgradeStaffCostReduction,
        [EnumValueMinMax(0, 75)] ItemUpgradeTimeCostReduction,
    }
}
