/*
 * Immutable description of a named entry or exit point with an index, tied to the owner that holds
 * its position; the constructor asserts that this owner is not null.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace HSMEditor
{
	public class ConnectionPoint
	{
		private IPointPositionHolder m_owner;

		public ConnectionPoint(bool isEntry, string name, int pointIndex, IPointPositionHolder positionHolder)
		{
			DebugUtils.Assert(positionHolder != null, "Point cannot have no owner!");
			m_owner = positionHolder;
			Name = name;
			IsEntry = isEntry;
			PointIndex = pointIndex;
		}

		public bool IsEntry { get; private set; }

		public string Name { get; private set; }

		public int PointIndex { get; private set; }

		public IPointPositionHolder Owner
		{
			get
			{
				return m_owner;
			}
		}
	}
}
