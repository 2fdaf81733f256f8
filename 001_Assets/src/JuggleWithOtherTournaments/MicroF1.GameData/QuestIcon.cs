using System;

namespace MicroF1.GameData
{
    /// <summary>
    /// Int-backed with explicit values. The first six share names and numbers 0 to 5 with
    /// QuestRequirementIcon and QuestRewardIcon, and a cast maps by number, so keep them aligned.
    /// </summary>
    public enum QuestIcon : int
    {
        [Obsolete("Add this before attempting to set it as a requirement")]
        None = 0, // 0x00000000
        [Obsolete]
        Quest_TimeTrial = 1, // 0x00000001
        Quest_Flag = 2, // 0x00000002
        Quest_HQ = 3, // 0x00000003
        Quest_Component = 4, // 0x00000004
        Quest_Tutorial = 5, // 0x00000005
        /// <summary>
        /// AchievementN is 199 + N, so Achievement1 is 200 and Achievement50 is 249. That still
        /// fits a byte, though the type is int.
        /// </summary>
        Achievement1 = 200, // 0x000000C8
        Achievement2 = 201, // 0x000000C9
        Achievement3 = 202, // 0x000000CA
        Achievement4 = 203, // 0x000000CB
        Achievement5 = 204, // 0x000000CC
        Achievement6 = 205, // 0x000000CD
        Achievement7 = 206, // 0x000000CE
        Achievement8 = 207, // 0x000000CF
        Achievement9 = 208, // 0x000000D0
        Achievement10 = 209, // 0x000000D1
        Achievement11 = 210, // 0x000000D2
        Achievement12 = 211, // 0x000000D3
        Achievement13 = 212, // 0x000000D4
        Achievement14 = 213, // 0x000000D5
        Achievement15 = 214, // 0x000000D6
        Achievement16 = 215, // 0x000000D7
        Achievement17 = 216, // 0x000000D8
        Achievement18 = 217, // 0x000000D9
        Achievement19 = 218, // 0x000000DA
        Achievement20 = 219, // 0x000000DB
        Achievement21 = 220, // 0x000000DC
        Achievement22 = 221, // 0x000000DD
        Achievement23 = 222, // 0x000000DE
        Achievement24 = 223, // 0x000000DF
        Achievement25 = 224, // 0x000000E0
        Achievement26 = 225, // 0x000000E1
        Achievement27 = 226, // 0x000000E2
        Achievement28 = 227, // 0x000000E3
        Achievement29 = 228, // 0x000000E4
        Achievement30 = 229, // 0x000000E5
        Achievement31 = 230, // 0x000000E6
        Achievement32 = 231, // 0x000000E7
        Achievement33 = 232, // 0x000000E8
        Achievement34 = 233, // 0x000000E9
        Achievement35 = 234, // 0x000000EA
        Achievement36 = 235, // 0x000000EB
        Achievement37 = 236, // 0x000000EC
        Achievement38 = 237, // 0x000000ED
        Achievement39 = 238, // 0x000000EE
        Achievement40 = 239, // 0x000000EF
        Achievement41 = 240, // 0x000000F0
        Achievement42 = 241, // 0x000000F1
        Achievement43 = 242, // 0x000000F2
        Achievement44 = 243, // 0x000000F3
        Achievement45 = 244, // 0x000000F4
        Achievement46 = 245, // 0x000000F5
        Achievement47 = 246, // 0x000000F6
        Achievement48 = 247, // 0x000000F7
        Achievement49 = 248, // 0x000000F8
        Achievement50 = 249, // 0x000000F9
    }
}
