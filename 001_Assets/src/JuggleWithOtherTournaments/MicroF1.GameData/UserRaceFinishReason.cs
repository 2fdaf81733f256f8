/*
 * Four byte-backed finish reasons numbered 0 to 3; Finished is 0 and the default.
 */
namespace MicroF1.GameData
{
	public enum UserRaceFinishReason : byte
	{
		Finished,
		Retired,
		Disqualified,
		RaceAbandoned
	}
}
