/*
 * Per-car state bits, where each member owns one distinct bit, so several states combine in one
 * int.
 */
using System;

namespace MicroF1.GameData
{
	/// <summary>
	/// For example, DisableControl | DisableCollision gives 3, and a state is tested with (flags
	/// &amp; X) != 0.
	/// </summary>
	[Flags]
	public enum CarStateFlags
	{
		None = 0,
		DisableControl = 1,
		DisableCollision = 2,
		DisableVisibility = 4,
		GoingWrongWay = 8,
		GoingTooSlowly = 16, // 0x00000010
		BeingReset = 32, // 0x00000020
		DetectedForDRS = 64, // 0x00000040
		KERSInUse = 128, // 0x00000080
		DRSInUse = 256, // 0x00000100
		BeingResetForCornerCutting = 512, // 0x00000200
		SurfacePenaltyForCornerCutting = 1024, // 0x00000400
		WarningForCornerCutting = 2048, // 0x00000800
	}
}
