/*
 * Maps a base font name plus the current localisation language to a replacement font resource.
 * Entries edited in a serialised list are grouped into a lookup, first by font name and then by
 * language. The lookup is built lazily on first use and rebuilt whenever the refresh flag is set.
 * The static lookup loads the mapper asset from Resources and reads the active language from
 * Localiser.Instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocaliserFontMapper : ScriptableObject
{
  /// <summary>
  /// Stays null while the asset cannot be loaded, so each GetFontResource call retries the load and
  /// logs the warning again.
  /// </summary>
  private static LocaliserFontMapper m_instance = null;

  [SerializeField]
  private List<LocaliserFontMapper.FontEntry> m_fontMapList;
  [SerializeField]
  private bool m_refreshMap;
  private Dictionary<string, Dictionary<SystemLanguage, PrefabResource>> m_map;

  public LocaliserFontMapper()
  {
  }

  private Dictionary<string, Dictionary<SystemLanguage, PrefabResource>> Map
  {
    get
    {
      if (this.m_map == null || this.m_refreshMap)
        this.RefreshMapCache();
      return this.m_map;
    }
  }

  public void RefreshMapCache()
  {
    this.m_map = new Dictionary<string, Dictionary<SystemLanguage, PrefabResource>>();
    for (int index = 0; index < this.m_fontMapList.Count; ++index)
    {
      LocaliserFontMapper.FontEntry fontEntry = this.m_fontMapList[index];
      Dictionary<SystemLanguage, PrefabResource> dictionary;
      // Entries sharing a BaseFontName merge into one inner dictionary; a repeated name and
      // language pair keeps the later entry's font.
      if (!this.m_map.TryGetValue(fontEntry.BaseFontName, out dictionary))
        dictionary = new Dictionary<SystemLanguage, PrefabResource>();
      dictionary[fontEntry.Mapping.Language] = fontEntry.Mapping.RelatedFont;
      this.m_map[fontEntry.BaseFontName] = dictionary;
    }
    this.m_refreshMap = false;
  }

  public static PrefabResource GetFontResource(string fontName)
  {
    if (LocaliserFontMapper.m_instance == null)
    {
      LocaliserFontMapper.m_instance = Resources.Load("Config/FontMapping", typeof (LocaliserFontMapper)) as LocaliserFontMapper;
      if (LocaliserFontMapper.m_instance == null)
        Debug.LogWarning("Can't find font mapper - no font mapping will happen.");
    }
    PrefabResource prefabResource = null;
    Dictionary<SystemLanguage, PrefabResource> dictionary;
    // Yields null when the mapper is missing, when the font name is not listed, or when the name
    // is listed but has no font for the current language.
    if (LocaliserFontMapper.m_instance != null && LocaliserFontMapper.m_instance.Map.TryGetValue(fontName, out dictionary) && !dictionary.TryGetValue(Localiser.Instance.Language, out prefabResource))
      prefabResource = null;
    return prefabResource;
  }

  [Serializable]
  public class LanguageEntry
  {
    public SystemLanguage Language;
    public PrefabResource RelatedFont;

    public LanguageEntry()
    {
    }
  }

  [Serializable]
  public class FontEntry
  {
    public string BaseFontName;
    public LocaliserFontMapper.LanguageEntry Mapping;

    public FontEntry()
    {
    }
  }
}
