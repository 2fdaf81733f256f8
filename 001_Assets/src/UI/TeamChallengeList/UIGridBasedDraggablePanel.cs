using UnityEngine;

public class UIGridBasedDraggablePanel : UIDraggablePanel
{
	[SerializeField] private UIGrid m_basis;
	[SerializeField] private float m_xOffset = 370.0f;

	public override Bounds bounds
	{
		get
		{
			if ( !mCalculatedBounds )
			{
				// base the bounds on the basis grid cells including all our kids.
				// this is because NGUI doesn't factor active / inactive child objects during Bounds calcs
				Transform gridTransform = m_basis.transform;
				// Bounds start m_xOffset left of the grid and span one cell per child, inactive
				// ones included. For example, 5 children at cellWidth 200 give 1000 wide and one
				// cell tall.
				Vector3 min = gridTransform.position - new Vector3( m_xOffset, 0.0f, 0.0f );
				Vector3 max = min + new Vector3( m_basis.transform.childCount * m_basis.cellWidth, m_basis.cellHeight, 0.0f );

				mBounds = new Bounds( min, Vector3.zero );
				mBounds.Encapsulate( max );

				// The cached value is reused while mCalculatedBounds stays true.
				mCalculatedBounds = true;
			}

			return base.bounds;
		}
	}
}
