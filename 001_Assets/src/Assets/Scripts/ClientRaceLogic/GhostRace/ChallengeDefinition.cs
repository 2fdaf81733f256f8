/*
 * Component holding an inspector-set list of GhostRacer assets; its Start and Update do nothing.
 */
using System.Collections.Generic;
using UnityEngine;


public class ChallengeDefinition : MonoBehaviour
{
	[SerializeField]
	private List<GhostRacer> m_ghostRacers;


	private void Start()
	{

	}


	private void Update()
	{
	}
}
