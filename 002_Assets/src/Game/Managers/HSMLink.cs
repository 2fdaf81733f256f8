/*
 * Serialized link from a source point to a destination point, written to XML as attributes. The
 * inspector object reference is excluded from XML, so RefreshDestinationEntityName copies that
 * object's name into DestinationEntityName, which is written as DestName.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

[Serializable]
public class HSMLink
{
	[SerializeField]
	private int m_sourceLinkPoint;
	[SerializeField]
	private int m_destinationLinkPoint;
	[SerializeField]
	private GameObject m_entity;
	[SerializeField]
	[HideInInspector]
	private string m_endEntity = string.Empty;

	[XmlAttribute(AttributeName = "SourcePoint")]
	public int SourceLinkPoint
	{
		get
		{
			return m_sourceLinkPoint;
		}
		set
		{
			m_sourceLinkPoint = value;
		}
	}

	[XmlAttribute(AttributeName = "DestName")]
	public string DestinationEntityName { get; set; }

	[XmlAttribute(AttributeName = "DestPoint")]
	public int DestinationLinkPoint
	{
		get
		{
			return m_destinationLinkPoint;
		}
		set
		{
			m_destinationLinkPoint = value;
		}
	}

	[XmlAttribute]
	public string DestinationEntity
	{
		get
		{
			return m_endEntity;
		}
		set
		{
			m_endEntity = value;
		}
	}

	[XmlIgnore]
	public GameObject InspectableEntity
	{
		get
		{
			return m_entity;
		}
		set
		{
			m_entity = value;
		}
	}

	/// <summary>
	/// A missing object leaves DestinationEntityName null, so XmlSerializer omits the DestName
	/// attribute.
	/// </summary>
	public void RefreshDestinationEntityName()
	{
		DestinationEntityName = ((InspectableEntity != null) ? InspectableEntity.name : null);
	}
}
