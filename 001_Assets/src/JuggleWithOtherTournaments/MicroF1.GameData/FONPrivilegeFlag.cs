/*
 * Privilege bit flags packed in one int, with one distinct bit for each named privilege.
 */
using System;

namespace MicroF1.GameData
{
	[Flags]
	public enum FONPrivilegeFlag
	{
		None = 0,
		HideLicensedZone = 1,
		HideCustomZone = 2,
		HideTeamZone = 4,
		HideShop = 8,
		HideCustomQuickRace = 16, // 0x00000010
		HideCustomCupRace = 32, // 0x00000020
		HideCustomTimeTrialRace = 64, // 0x00000040
		HideTeamCreation = 128, // 0x00000080
		HideObjectives = 256, // 0x00000100
		HideAchievements = 512, // 0x00000200
		UseUnityLogs = 1024, // 0x00000400
		ForceBrakeAssistOn = 2048, // 0x00000800
		ShowExperimentalCameraOption = 4096, // 0x00001000
		/// <summary>
		/// Every non-sign bit is set, so it covers each member above and also the bits no member
		/// names.
		/// </summary>
		All = 2147483647, // 0x7FFFFFFF
	}
}
