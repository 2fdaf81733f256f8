/*
 * Key-value string pair serialized by Unity; both fields default to empty strings, which the
 * parameterless constructor keeps.
 */
using System;
using UnityEngine;

[Serializable]
public class HSMDataPair
{
	[SerializeField]
	private string m_key = string.Empty;
	
	[SerializeField]
	private string m_value = string.Empty;
	
	public string Key
	{
		get
		{
			return m_key;
		}
		set
		{
			m_key = value;
		}
	}
	
	public string Value
	{
		get
		{
			return m_value;
		}
		set
		{
			m_value = value;
		}
	}
	
	public HSMDataPair(string key, string value)
	{
		Key = key;
		Value = value;
	}
	
	public HSMDataPair()
	{
	}
}
