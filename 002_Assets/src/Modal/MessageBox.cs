using UnityEngine;

// MessageBox - a modal dialog that shows a title, a body and a dismiss text, and is dismissed when tapped
public class MessageBox : MonoBehaviour
{
	public class MessageBoxData
	{
		public string Title { get; set; }
		public string Body { get; set; }
		public string Dismiss { get; set; }
	}

	[SerializeField] private UILabel m_title;
	[SerializeField] private UILabel m_body;
	[SerializeField] private UILabel m_dismiss;

	private IScreenModalInstance m_instance;
	private MessageBoxData m_data;

	private void BindModalInstance(IScreenModalInstance instance)
	{
		m_instance = instance;
		m_data = instance.ProvidedShowData as MessageBoxData;
		if (m_data != null)
		{
			SetText(m_title, m_data.Title);
			SetText(m_body, m_data.Body);
			SetText(m_dismiss, m_data.Dismiss);
		}
	}

	private void SetText(UILabel label, string stringID)
	{
		if (label != null && !string.IsNullOrEmpty(stringID))
		{
			label.text = Localiser.Instance.GetString(stringID);
		}
	}

	private void OnClick()
	{
		if (m_instance != null)
		{
			m_instance.Dismiss(m_data);
		}
	}
}
