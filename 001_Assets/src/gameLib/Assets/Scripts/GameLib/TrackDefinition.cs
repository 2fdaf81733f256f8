/*
 * Asset describing a track: full and low-res scene bundles, a minimap prefab, and display and
 * leaderboard strings. Instantiate forwards only the full Track bundle.
 */
using System;
using UnityEngine;

[Serializable]
public class TrackDefinition : ScriptableObject
{
	public SceneBundleProxy Track;
	public SceneBundleProxy LowResTrack;
	public PrefabResource MiniMap;
	public string Name;
	public string LeaderBoardID;
	public string NationalitySpriteName;
	public string TrackSpriteName;

	public void Instantiate(Transform newRoot, BundleProxy.InstanceCreatedDelegate callback, params object[] parameters)
	{
		Track.Instantiate(newRoot, callback, parameters);
	}
}
