/*
 * Instantiates one item per licensed team at start, points each localised label at the team's
 * title, parents it here at unit scale and hands it the team.
 */
using UnityEngine;

[RequireComponent(typeof(UIGrid))]
public class TeamUIPopulator : MonoBehaviour
{	
	[SerializeField]
	private GameObject m_itemPrefab;

	[SerializeField]
	private LicensedTeamIndex m_teamIndex;	

	void Start()
	{
		foreach ( LicensedTeamAsset team in m_teamIndex.LicensedTeams )
		{
			GameObject button = GameObject.Instantiate( m_itemPrefab, 
				Vector3.zero, Quaternion.identity) as GameObject;

			UILabelLocalised[] labels = button.GetComponentsInChildren<UILabelLocalised>();
			foreach ( UILabelLocalised label in labels )
			{
				label.TextID = team.TitleStringID;
			}

			button.transform.parent = transform;
			button.transform.localScale = Vector3.one;

			LicensedTeamChallengeButton teamBtn = button.GetComponent<LicensedTeamChallengeButton>() ?? 
				button.AddComponent<LicensedTeamChallengeButton>();

			teamBtn.Team = team;
		}

		// Runs once after the loop, so the grid places every new child together.
		this.GetComponent<UIGrid>().Reposition();
	}
}
