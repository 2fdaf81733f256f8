/*
 * Ten byte keys for licensed team data, numbered 0 to 9 in declared order; inserting one renumbers
 * later keys.
 */
namespace MicroF1.GameData.HashtableFields
{
    public enum LicensedTeamDataKeys : byte
    {
        DBID,
        DisplayName,
        LogoName,
        CarID,
        CarDescription,
        BundlePath,
        PrefabName,
        QuestID,
        Drivers,
        LicensedTeamMask,
    }
}
