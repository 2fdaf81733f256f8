using UnityEngine;

// UILabelLocalised - a label whose text is the localised string of its text id
public class UILabelLocalised : UILabel
{
	[SerializeField]
	private string m_textID = string.Empty;
	[SerializeField]
	private bool m_useFormat = false;
	private object[] m_parameters = new object[0];

	// the text id is a format filled with parameters (SetTextIDParametes)
	public bool UseFormat
	{
		get { return m_useFormat; }
	}

	public string Text
	{
		get { return text; }
		set { text = value; }
	}

	public string TextID
	{
		get { return m_textID; }
		set
		{
			m_textID = value;
			RefreshText();
		}
	}

	// text that code set before Start is kept
	private void Start()
	{
		if (string.IsNullOrEmpty(text))
		{
			RefreshText();
		}
	}

	public void RefreshText()
	{
		if (!string.IsNullOrEmpty(m_textID))
		{
			text = m_useFormat ? Localiser.Instance.GetString(m_textID, m_parameters) : Localiser.Instance.GetString(m_textID);
		}
	}

	// the parameters are text ids: their localised strings fill the format
	public void SetTextIDParametes(params object[] args)
	{
		m_parameters = System.Array.ConvertAll(args, a => (object)Localiser.Instance.GetString(a.ToString()));
		RefreshText();
	}

	public void SetTextWithArgs(string textID, params object[] args)
	{
		m_textID = textID;
		m_parameters = args;
		text = Localiser.Instance.GetString(textID, args);
	}
}
