/*
 * Marks the pause menu and exits on both pause and resume.
 */
using UnityEngine;

public class AppPauseListener : HSMStateBehaviour 
{
	void OnApplicationPause(bool paused) 
	{
		BackKeyEnums.m_menuState = menuState.PAUSE_MENU;
		base.StateRequestExit(0);
	}
}
