/*
 * Five byte keys for licensed drivers, numbered 0 to 4.
 */
namespace MicroF1.GameData.HashtableFields
{
    public enum LicensedDriverKeys : byte
    {
        LicensedTeamID,
        LicensedDriverID,
        DriverName,
        DriverImage,
        NationalityID
    }
}
