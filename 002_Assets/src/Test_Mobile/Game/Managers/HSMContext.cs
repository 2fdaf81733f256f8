/*
 * Unity-serializable holder for two transforms, a state machine listener and three path strings.
 */
using System;
using UnityEngine;

[Serializable]
public class HSMContext
{
	public Transform m_sceneProxyRoot;
	public Transform m_controllerRoot;
	public HSMStateMachineListener m_stateMachineListener;
	public string m_statePath;
	public string m_logicPath;
	public string m_scenePath;
}
