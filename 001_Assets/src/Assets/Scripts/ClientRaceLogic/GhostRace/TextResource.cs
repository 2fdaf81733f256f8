using System;
using UnityEngine;

/// <summary>
/// A serialisable reference to a text or binary asset by its Resources path, loaded when it is first used.
/// </summary>
[Serializable]
public class TextResource
{
    [SerializeField]
    private string m_path = string.Empty;

    private TextAsset m_asset;

    public TextAsset Asset
    {
        get
        {
            if (m_asset == null && !string.IsNullOrEmpty(m_path))
            {
                m_asset = Resources.Load(m_path, typeof(TextAsset)) as TextAsset;
                DebugUtils.Assert(m_asset != null, "Text resource is missing: {0}", m_path);
            }
            return m_asset;
        }
    }

    public void Unload()
    {
        m_asset = null;
    }
}
