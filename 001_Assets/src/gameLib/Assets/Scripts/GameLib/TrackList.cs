/*
 * Asset holding the list of track definitions.
 */
using UnityEngine;

public class TrackList : ScriptableObject
{
	public TrackDefinition[] Tracks;
}
