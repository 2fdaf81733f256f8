/*
 * Describes a box-shaped audio area whose visible size is m_dimensions. CreateCollider adds a
 * trigger BoxCollider to a given object, either with explicit size and offset or with the box
 * grown by the effect's max distance on every side, optionally trimming the rear.
 * GetNearestPointInBounds clamps a world point into the box in local space. The selected-gizmo
 * code repeats the collider calculation so the editor shows the same trigger volume.
 */
using UnityEngine;

public class Legacy_AudioBox : MonoBehaviour
{
	public enum CollisionType
	{
		AutoComputeFromMinMax = 0,
		SizeAndOffset,
	}

	private const float c_minRearExtension = 10.0f;
	protected static bool s_drawGizmos = false;

	[SerializeField]
	private CollisionType m_collisionType = CollisionType.AutoComputeFromMinMax;
	[SerializeField]
	private Vector3 m_dimensions = Vector3.one;
	[SerializeField]
	protected Vector3 m_collisionOffset = Vector3.zero;
	[SerializeField]
	protected Vector3 m_collisionSize = Vector3.zero;
	[SerializeField]
	protected bool   m_cutOffBoxRear = true;

	public Vector3 Dimensions
	{
		get
		{
			return m_dimensions;
		}

		set
		{
			m_dimensions = value;
		}
	}

	public Vector3 CollisionDimensions
	{
		get
		{
			return m_collisionSize;
		}

		set
		{
			m_collisionSize = value;
		}
	}
	
	public Vector3 CollisionOffset
	{
		get
		{
			return m_collisionOffset;
		}

		set
		{
			m_collisionOffset = value;
		}
	}

	public CollisionType ColliderType
	{
		get
		{
			return m_collisionType;
		}

		set
		{
			m_collisionType = value;
		}
	}

	public static bool DrawGizmos
	{
		get
		{
			return s_drawGizmos;
		}

		set
		{
			s_drawGizmos = value;
		}
	}

	public void CreateCollider( GameObject colliderOwner, float maxDistance )
	{
		Collider collider = null;

		switch ( m_collisionType )
		{
		case CollisionType.SizeAndOffset:
			{
				BoxCollider c = colliderOwner.AddComponent<BoxCollider>();

				c.center = m_collisionOffset;
				c.size = m_collisionSize;

				collider = c;
			}
			break;
		case CollisionType.AutoComputeFromMinMax:
			{
				BoxCollider c = colliderOwner.AddComponent<BoxCollider>();
				Vector3 offset = Vector3.zero;
				// With dimensions z 6 and maxDistance 5, z grows to 16. With the rear cut, z
				// becomes 18 and offset.z becomes 1, so the trigger spans local z -8 to 10: its
				// rear sits 5 behind the box, while its front reaches maxDistance plus 5.
				Vector3 collision = m_dimensions + Vector3.one * 2.0f * maxDistance;
				
				if ( m_cutOffBoxRear == true )
				{
					collision.z			= collision.z / 2.0f + c_minRearExtension;
					offset.z			= collision.z / 2.0f - (m_dimensions.z + c_minRearExtension) / 2.0f;
				}
				
				c.center			= offset;
				c.size				= collision;

				collider = c;
			}
			break;
		}

		collider.isTrigger = true;
		// The trigger object takes this object's layer.
		colliderOwner.layer = gameObject.layer;
	}

	public Vector3 GetNearestPointInBounds(Vector3 source)
	{
		// Get bounds from local space
		Vector3 localSpace = transform.InverseTransformPoint(source);
		// Despite the names, boundsMin is the positive half-size and boundsMax the negative one;
		// dimensions (4, 2, 6) clamp local points to ±2, ±1, ±3.
		Vector3 boundsMin = m_dimensions/2;
		Vector3 boundsMax = -boundsMin;
		Vector3 testPoint = new Vector3( Mathf.Clamp(localSpace.x, boundsMax.x, boundsMin.x),
						Mathf.Clamp(localSpace.y, boundsMax.y, boundsMin.y),
						Mathf.Clamp(localSpace.z, boundsMax.z, boundsMin.z));

		return transform.TransformPoint( testPoint );
	}

	private void OnDrawGizmos()
	{
		if ( s_drawGizmos ) 
		{
			Matrix4x4 cache		= Gizmos.matrix;

			Gizmos.matrix = transform.localToWorldMatrix;

			DrawGizmoBox();

			Gizmos.matrix = cache;
		}
	}

	private void OnDrawGizmosSelected() 
    {
		Matrix4x4 cache = Gizmos.matrix;
		Gizmos.matrix = transform.localToWorldMatrix;

		// OnDrawGizmos already draws the box when the static flag is on, so it is drawn here only
		// otherwise.
		if (!s_drawGizmos)
		{
			DrawGizmoBox();
		}

		Gizmos.color = Color.green;
		// The auto-computed outline needs a child AudioEffect's MaxDistance; without one, nothing
		// green is drawn for that type.
		AudioEffect effect = GetComponentInChildren<AudioEffect>();

		switch ( m_collisionType )
		{
		case CollisionType.SizeAndOffset:
			Gizmos.DrawWireCube(m_collisionOffset, m_collisionSize);
			break;
		case CollisionType.AutoComputeFromMinMax:

			if ( effect != null )
			{
				Vector3 offset = Vector3.zero;
				Vector3 collision = m_dimensions + Vector3.one * 2.0f * effect.MaxDistance;
				
				if ( m_cutOffBoxRear == true )
				{
					collision.z			= collision.z / 2.0f + c_minRearExtension;
					offset.z			= collision.z / 2.0f - (m_dimensions.z + c_minRearExtension) / 2.0f;
				}

				Gizmos.DrawWireCube(offset, collision);
			}

			break;
		}

		Gizmos.color = Color.white;
		Gizmos.matrix = cache;

		// Marks the spot below the object at y = 0 with a line and a yellow cube.
		Vector3 floorPos = transform.position;
		floorPos.y = 0.0f;

		Gizmos.DrawLine(transform.position, floorPos);
		Gizmos.color = Color.yellow;
		Gizmos.DrawCube(floorPos, Vector3.one);

		Gizmos.color = Color.white;
    }

	private void DrawGizmoBox()
	{
		Gizmos.color = Color.white;

		Gizmos.DrawCube(Vector3.zero, m_dimensions);
	}
}
