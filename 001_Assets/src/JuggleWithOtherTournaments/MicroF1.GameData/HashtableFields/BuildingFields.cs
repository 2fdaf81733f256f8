/*
 * Two byte field identifiers for buildings, numbered 172 and 173.
 */
namespace MicroF1.GameData.HashtableFields
{
    public enum BuildingFields : byte
    {
        StaffPointsSupplied = 172, // 0xAC
        BuildingType = 173, // 0xAD
    }
}
