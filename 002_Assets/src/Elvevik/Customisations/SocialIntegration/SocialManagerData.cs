/*
 * ScriptableObject asset holding the ShareData entries; Shares returns the live list, while
 * SetData stores a copy of the given list.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Elvevik.Social
{
	[System.Serializable]
	public class SocialManagerData : ScriptableObject
	{
		[SerializeField] private List<ShareData> m_shares;
		
		public List<ShareData> Shares
		{
			get { return m_shares; }
		}
		public void SetData(List<ShareData> shares)
		{
			m_shares = new List<ShareData>(shares);
		}
	}
}
