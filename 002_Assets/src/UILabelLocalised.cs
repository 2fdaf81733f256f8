using UnityEngine;

// UILabelLocalised - a label whose text is the localised string of its text id
public class UILabelLocalised : UILabel
{
	[SerializeField]
	private string m_textID = string.Empty;

	public string TextID
	{
		get { return m_textID; }
		set
		{
			m_textID = value;
			RefreshText();
		}
	}

	private void Start()
	{
		RefreshText();
	}

	public void RefreshText()
	{
		if (!string.IsNullOrEmpty(m_textID))
		{
			text = Localiser.Instance.GetString(m_textID);
		}
	}

	public void SetTextWithArgs(string textID, params object[] args)
	{
		m_textID = textID;
		text = Localiser.Instance.GetString(textID, args);
	}
}
