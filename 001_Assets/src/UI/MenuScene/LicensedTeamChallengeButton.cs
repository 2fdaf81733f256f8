using UnityEngine;

/// <summary>
/// A team's button in the team list: the team whose challenges it stands for.
/// </summary>
public class LicensedTeamChallengeButton : MonoBehaviour
{
    public LicensedTeamAsset Team;
}
