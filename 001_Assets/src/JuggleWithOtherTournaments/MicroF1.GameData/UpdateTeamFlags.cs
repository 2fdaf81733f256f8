/*
 * Team update bit flags with one distinct bit each; all five together make 31.
 */
using System;

namespace MicroF1.GameData
{
    [Flags]
    public enum UpdateTeamFlags
    {
        None = 0,
        Driver = 1,
        TeamBase = 2,
        TeamColours = 4,
        TeamSwatches = 8,
        TeamEmblems = 16,
    }
}
