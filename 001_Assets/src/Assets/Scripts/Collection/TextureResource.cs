using System;
using UnityEngine;

/// <summary>
/// A serialisable reference to a texture by its Resources path, loaded when asked for.
/// </summary>
[Serializable]
public class TextureResource
{
    [SerializeField]
    private string m_path = string.Empty;

    private Texture m_asset;

    public bool IsEmpty
    {
        get { return string.IsNullOrEmpty(m_path); }
    }

    public Texture Asset
    {
        get { return m_asset; }
    }

    public Texture Load()
    {
        if (m_asset == null && !IsEmpty)
        {
            m_asset = Resources.Load(m_path, typeof(Texture)) as Texture;
            DebugUtils.Assert(m_asset != null, "Texture resource is missing: {0}", m_path);
        }
        return m_asset;
    }

    public void Unload()
    {
        m_asset = null;
    }
}
