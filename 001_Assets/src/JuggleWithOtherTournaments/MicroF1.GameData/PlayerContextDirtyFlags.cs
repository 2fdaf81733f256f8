/*
 * Dirty markers for parts of a player context, with one distinct bit per part, so several can
 * combine in one int.
 */
using System;

namespace MicroF1.GameData
{
    [Flags]
    public enum PlayerContextDirtyFlags
    {
        None = 0,
        /// <summary>
        /// TeamStateData is bit 0; None (0) means no part is marked.
        /// </summary>
        TeamStateData = 1,
        NotificationQueue = 2,
        StaticData = 4,
        UserProcesses = 8,
        TeamItems = 16, // 0x00000010
        Rewards = 32, // 0x00000020
        StaticQuests = 64, // 0x00000040
        UpdatedQuests = 128, // 0x00000080
        UpdatedTutorials = 256, // 0x00000100
        UpdatedLicensedTeams = 512, // 0x00000200
        UpdateLoadoutData = 1024, // 0x00000400
        UpdateUserCups = 2048, // 0x00000800
        UpdateTracks = 4096, // 0x00001000
        UpdatedItemTrackers = 8192, // 0x00002000
        ServerNotifications = 16384, // 0x00004000
        PrivilegeFlagsChanged = 32768, // 0x00008000
        ConversionOffersUpdated = 65536, // 0x00010000
        FriendNotifications = 131072, // 0x00020000
        UpdatedChallenges = 262144, // 0x00040000
        /// <summary>
        /// The top bit is 1 &lt;&lt; 19, so all twenty flags together make 1048575; for example,
        /// TeamItems | Rewards is 48.
        /// </summary>
        UpdateDBLoadouts = 524288, // 0x00080000
    }
}
