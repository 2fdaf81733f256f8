/*
 * Six race kinds numbered 0 to 5 in declared order, so reordering members changes their numbers.
 */
namespace Master.Operations
{
	public enum RaceStateType
	{
		LicensedQuickRace,
		CustomQuickRace,
		SingleplayerRace,
		LicensedTimeTrial,
		CustomTimeTrial,
		GhostRace
	}
}
