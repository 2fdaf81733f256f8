/*
 * Byte-backed parameter kinds for quest element descriptions, grouped in numbered blocks; some of
 * them carry a LocalisationBulkExport name.
 */
using MicroF1.Localisation;

namespace MicroF1.GameData
{
    public enum QuestElementDescriptionParamType : byte
    {
        [LocalisationBulkExport("None")]
        None,
        [LocalisationBulkExport("Int3")]
        CarCPI,
        [LocalisationBulkExport("Currency")]
        Gold,
        [LocalisationBulkExport("Int3")]
        TeamLevel,
        /// <summary>
        /// The explicit 10 starts a new block, so ItemBuildCount after it is 11; ItemName has no
        /// export attribute.
        /// </summary>
        ItemName = 10, // 0x0A
        [LocalisationBulkExport("Int3")]
        ItemBuildCount,
        /// <summary>
        /// The explicit 20 starts the race block, which runs from RaceFinishedPosition at 21
        /// through RaceClass at 26.
        /// </summary>
        RaceCount = 20, // 0x14
        [LocalisationBulkExport("Ordinal")]
        RaceFinishedPosition,
        [LocalisationBulkExport("LapTimeTenths")]
        RaceLapTime,
        [LocalisationBulkExport("TrackName")]
        RaceTrackName,
        RaceAsLicensedTeamName,
        RaceBeatLicensedTeamName,
        RaceClass,
    }
}
