/*
 * Keeps the camera at least VerticalOffset above the terrain under it, and re-aims it at the
 * target whenever it has to lift it.
 */
using UnityEngine;

public class TerrainConstraint : CameraConstraint 
{
	[SerializeField]
	public Terrain	TerrainObj;
	[SerializeField]
	public float	VerticalOffset;

	public override void Apply (Camera cam, Vector3 target)
	{
		if (TerrainObj!=null)
		{
			// SampleHeight is relative to the terrain's origin, so the terrain's own Y is added.
			float height = TerrainObj.SampleHeight(cam.transform.position) + TerrainObj.transform.position.y + VerticalOffset;
			Vector3 pos = cam.transform.position;
			if (pos.y<height)
			{
				pos.y = height;
				cam.transform.position 	= pos;
				cam.transform.LookAt(target, cam.transform.up);
			}
		}
	}
}
