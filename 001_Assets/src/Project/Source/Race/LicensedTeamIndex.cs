/*
 * Asset that holds a list of licensed team assets, editable in the Inspector.
 */
using UnityEngine;

public class LicensedTeamIndex : ScriptableObject
{
    public LicensedTeamAsset[] LicensedTeams;
}
