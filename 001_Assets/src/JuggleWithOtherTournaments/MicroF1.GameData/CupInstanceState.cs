/*
 * Three byte-backed cup instance states; InProgress is 0 and the default.
 */
namespace MicroF1.GameData
{
    public enum CupInstanceState : byte
    {
        InProgress,
        ResultsCalculating,
        Finished,
    }
}
