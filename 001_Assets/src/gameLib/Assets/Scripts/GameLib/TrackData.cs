/*
 * Scene component linking a track's waypoints and starting grid positions.
 */
using UnityEngine;

public class TrackData : MonoBehaviour
{
	public WaypointController waypoints;
	public Transform[] startGrid;
}
