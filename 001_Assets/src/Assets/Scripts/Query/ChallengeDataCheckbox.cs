/*
 * Pairs a UI checkbox with a challenge asset; IsChecked reads false until Start has cached the
 * checkbox component.
 */
using UnityEngine;

[RequireComponent(typeof(UICheckbox))]
public class ChallengeDataCheckbox : MonoBehaviour
{
	#pragma warning disable 0649

	[SerializeField]
    Challenge m_challenge;

	#pragma warning restore 0649

	UICheckbox m_checkbox;

	public bool IsChecked
	{
		get
		{
			return m_checkbox != null && m_checkbox.isChecked;
		}
	}

	public Challenge Challenge
	{
		get
		{
			return m_challenge;
		}
	}

	
	void Start()
	{
		m_checkbox = GetComponent<UICheckbox>();
	}
}
