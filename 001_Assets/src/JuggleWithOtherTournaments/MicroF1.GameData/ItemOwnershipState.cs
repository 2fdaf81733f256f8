/*
 * Three byte-backed ownership states; NotOwned is 0 and the default.
 */
namespace MicroF1.GameData
{
    public enum ItemOwnershipState : byte
    {
        NotOwned,
        InProgress,
        Owned
    }
}
