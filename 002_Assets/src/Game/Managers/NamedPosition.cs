/*
 * Holds a name that Unity serializes in a hidden field and XmlSerializer writes as a Name
 * attribute of HSMPointPosition.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

namespace HSMEditor
{
	[XmlType("HSMPointPosition")]
	[Serializable]
	public class NamedPosition
	{
		[SerializeField]
		[HideInInspector]
		private string m_name = string.Empty;

		[XmlAttribute]
		public string Name
		{
			get
			{
				return m_name;
			}
			set
			{
				m_name = value;
			}
		}
	}
}
