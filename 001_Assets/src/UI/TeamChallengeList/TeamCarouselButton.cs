/*
 * Holds the licensed team that a carousel button stands for.
 */
using UnityEngine;

public class TeamCarouselButton : MonoBehaviour 
{
	public LicensedTeamAsset Team;
}
