/*
 * Serializable description of a prefab in a bundle; Title falls back to the prefab name when
 * empty.
 */
using UnityEngine;

[System.Serializable]
public class AssetDescription : BundleDescription
{
	[SerializeField]
	string m_prefabName;

	[SerializeField]
	string m_title = string.Empty;

	public string PrefabName
	{
		get { return m_prefabName; }
		set { m_prefabName = value; }
	}

	public string Title
	{
		get
		{
			if (m_title.Length > 0)
				return m_title;
			return m_prefabName;
		}

		set
		{
			m_title = value;
		}
	}
}
