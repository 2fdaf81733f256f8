using System.Collections.Generic;

/// <summary>
/// One language's string table: lines of "id=text" (lines without '=' are skipped).
/// </summary>
public class LanguageStringTable
{
    private Dictionary<string, string> m_textStrings = new Dictionary<string, string>();

    public Dictionary<string, string> TextStrings
    {
        get { return m_textStrings; }
    }

    public static LanguageStringTable LoadTable(string text)
    {
        LanguageStringTable table = new LanguageStringTable();
        foreach (string line in text.Split('\n'))
        {
            int split = line.IndexOf('=');
            if (split > 0)
            {
                table.m_textStrings[line.Substring(0, split).Trim()] = line.Substring(split + 1).TrimEnd('\r');
            }
        }
        return table;
    }
}
