/*
 * Six byte field identifiers for cup rewards, numbered 0 to 5.
 */
namespace MicroF1.GameData.HashtableFields
{
    public enum CupRewardFields : byte
    {
        CupRewardID,
        CupID,
        CupRewardPosition,
        RewardItemID,
        GoldReward,
        TeamPointsReward,
    }
}
