/*
 * Tutorial race logic that finds the scene's TutorialLayerManager and resets it both at
 * initialisation and at every race reset; race start does nothing.
 */
using UnityEngine;

public class Tutorial : RaceLogic
{
	private TutorialLayerManager m_manager;

	public override void Initialise(ClientRaceDataProvider dataProvider)
	{
		m_manager = Object.FindObjectOfType(typeof(TutorialLayerManager)) as TutorialLayerManager;
		m_manager.Reset();
	}

	public override void RaceReset(ClientRaceDataProvider dataProvider)
	{
		m_manager = Object.FindObjectOfType(typeof(TutorialLayerManager)) as TutorialLayerManager;
		m_manager.Reset();
	}
	
	public override void RaceStart(ClientRaceDataProvider dataProvider)
	{
	}
}
