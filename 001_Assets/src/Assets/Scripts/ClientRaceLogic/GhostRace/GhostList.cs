/*
 * Serialized asset that carries a list of GhostRacer entries as one object.
 */
using System.Collections.Generic;
using UnityEngine;

public class GhostList : ScriptableObject
{
	[SerializeField]
	public List<GhostRacer> Ghosts = new List<GhostRacer>();
}
