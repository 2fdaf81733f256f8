/*
 * Byte field identifiers for items; the first eighteen run 0 to 17 in declared order.
 */
namespace MicroF1.GameData.HashtableFields
{
    public enum ItemFields : byte
    {
        DBID,
        StringID,
        ImageID,
        Level,
        PortalID,
        ItemType,
        Cost,
        Ownership,
        RequiredItems,
        ItemCount,
        PerformanceClass,
        IsUpgrading,
        XPAwarded,
        ItemEffects,
        GroupID,
        ItemEffectRequirements,
        CannotBeAcquired,
        HiddenIfNotOwned,
        /// <summary>
        /// Jumps to 172, the number where BlueprintFields and similar per-type sets begin.
        /// </summary>
        UserData = 172, // 0xAC
    }
}
