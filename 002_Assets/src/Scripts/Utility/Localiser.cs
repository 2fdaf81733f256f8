/*
 * Holds localised string tables for one language and looks up text by string ID. There can be up
 * to two separate instances, game and platform, and Instance points at whichever is current.
 * Tables are loaded from Resources text assets under a language-prefixed name. Changing language
 * clears the tables and reloads the same set under the new prefix. Lookups search the most
 * recently loaded table first, and can be told to show raw IDs or a placeholder marker for missing
 * text. Initialise must run before tables are loaded or searched, which the static accessors do.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public sealed class Localiser
{
  public enum LanguageISOName
  {
    eng = 0,
    ger = 1,
    fre = 2,
    ita = 3,
    spa = 4,
    por = 5,
    rus = 6
  }

  /// <summary>
  /// Only these seven languages are supported. SetLanguage falls back to English for any other,
  /// which keeps CurrentCulture's dictionary lookup from failing.
  /// </summary>
  private static Dictionary<SystemLanguage, CultureInfo> m_languageToCultureMap = new Dictionary<SystemLanguage, CultureInfo>()
  {
    {
      SystemLanguage.English,
      new CultureInfo("en-GB")
    },
    {
      SystemLanguage.German,
      new CultureInfo("de-DE")
    },
    {
      SystemLanguage.French,
      new CultureInfo("fr-FR")
    },
    {
      SystemLanguage.Italian,
      new CultureInfo("it-IT")
    },
    {
      SystemLanguage.Spanish,
      new CultureInfo("es-ES")
    },
    {
      SystemLanguage.Portuguese,
      new CultureInfo("pt-BR")
    },
    {
      SystemLanguage.Russian,
      new CultureInfo("ru-RU")
    }
  };
  private static Localiser m_instance = null;
  private static Localiser m_gameLocale = null;
  private static Localiser m_platformLocale = null;
  private List<LanguageStringTable> m_stringTables;
  private SystemLanguage m_currentLanguage = SystemLanguage.English;
  /// <summary>
  /// Returned for missing strings while DisplayInvalidHashes is on.
  /// </summary>
  private string m_invalidString = "###";
  /// <summary>
  /// Names are recorded with their language prefix, e.g. "English_Menu", so SetLanguage can recover
  /// the base names.
  /// </summary>
  private List<string> m_loadedTableNames;
  public static Action DEBUG_RefreshText;

  public Localiser()
  {
  }

  public CultureInfo CurrentCulture
  {
    get
    {
      return Localiser.m_languageToCultureMap[this.m_currentLanguage];
    }
  }

  public SystemLanguage Language
  {
    get
    {
      return this.m_currentLanguage;
    }
  }

  public static Localiser Instance
  {
    get
    {
      // The first Instance access creates and initialises the default localiser and also records
      // it as the game locale, so GameLocale stays null until Instance has been read.
      if (Localiser.m_instance == null)
      {
        Localiser.m_instance = new Localiser();
        Localiser.m_instance.Initialise();
      }
      if (Localiser.m_gameLocale == null)
      {
        Localiser.m_gameLocale = Localiser.m_instance;
      }
      return Localiser.m_instance;
    }
  }

  public static Localiser GameLocale
  {
    get
    {
      return Localiser.m_gameLocale;
    }
  }

  public static Localiser PlatformLocale
  {
    get
    {
      // A separate localiser with its own empty tables, which stays in English until SetLanguage
      // is called on it.
      if (Localiser.m_platformLocale == null)
      {
        Localiser.m_platformLocale = new Localiser();
        Localiser.m_platformLocale.Initialise();
      }
      return Localiser.m_platformLocale;
    }
  }

  public static bool SwitchToGameLocaliser()
  {
    if (Localiser.m_gameLocale != null)
    {
      // Redirects Instance, so every later Instance caller uses this localiser's language and
      // tables.
      Localiser.m_instance = Localiser.m_gameLocale;
      return true;
    }
    return false;
  }

  public static bool SwitchToPlatformLocaliser()
  {
    if (Localiser.m_platformLocale != null)
    {
      Localiser.m_instance = Localiser.m_platformLocale;
      return true;
    }
    return false;
  }

  public bool DisplayInvalidHashes
  {
    get;
    set;
  }

  public bool DisplayStringIDs
  {
    get;
    set;
  }

  public void Initialise()
  {
    this.m_stringTables = new List<LanguageStringTable>();
    this.m_loadedTableNames = new List<string>();
  }

  public void SetLanguage(SystemLanguage language)
  {
    if (!Localiser.m_languageToCultureMap.ContainsKey(language))
      language = SystemLanguage.English;
    // Returning early here leaves the loaded tables untouched when the language is unchanged.
    if (language == this.m_currentLanguage)
      return;
    this.m_currentLanguage = language;
    // The copy is taken before ClearStringtables empties the list it is read from.
    List<string> list = new List<string>(this.m_loadedTableNames);
    this.ClearStringtables();
    using (List<string>.Enumerator enumerator = list.GetEnumerator())
    {
      while (enumerator.MoveNext())
      {
        // Strips the language prefix up to the first underscore: "English_Menu" becomes "Menu",
        // which is then reloaded as "French_Menu".
        string tableName = enumerator.Current.Substring(enumerator.Current.IndexOf("_") + 1);
        this.LoadLanguageStringTable(tableName);
      }
    }
    if (Localiser.DEBUG_RefreshText == null)
      return;
    Localiser.DEBUG_RefreshText();
  }

  public void SetLanguage(string twoLetterLanguage)
  {
    if (Localiser.m_languageToCultureMap.Count > 0 && !string.IsNullOrEmpty(twoLetterLanguage) && twoLetterLanguage.Length == 2)
    {
      foreach (KeyValuePair<SystemLanguage, CultureInfo> keyValuePair in Localiser.m_languageToCultureMap)
      {
        // Ordinal, case-sensitive match against culture codes, so "de" selects German. "DE",
        // unknown codes or wrong lengths fall through to English.
        if (keyValuePair.Value.TwoLetterISOLanguageName == twoLetterLanguage)
        {
          this.SetLanguage(keyValuePair.Key);
          return;
        }
      }
    }
    this.SetLanguage(SystemLanguage.English);
  }

  private static string s_localisationTablePath = "Localisation/";

  public void LoadLanguageStringTable(string tableName)
  {
    tableName = this.m_currentLanguage.ToString() + "_" + tableName;
    // Loading the same table twice for one language does nothing.
    if (this.m_loadedTableNames.Contains(tableName))
      return;
    TextAsset tableAsset = Resources.Load(Path.Combine(Localiser.s_localisationTablePath, tableName)) as TextAsset;
    DebugUtils.Assert(tableAsset != null, "TextAsset does not exist: {0}", new System.Object[]{System.IO.Path.Combine(Localiser.s_localisationTablePath, tableName)});
    if (tableAsset != null)
    {
      LanguageStringTable languageStringTable = LanguageStringTable.LoadTable(tableAsset.text);
      // Inserting at the front lets later-loaded tables override earlier ones in GetString and
      // HasKey.
      this.m_stringTables.Insert(0, languageStringTable);
      this.m_loadedTableNames.Add(tableName);
    }
  }

  public void ClearStringtables()
  {
    this.m_stringTables.Clear();
    this.m_loadedTableNames.Clear();
  }

  public string GetString(string stringID)
  {
    if (this.DisplayStringIDs)
      return stringID ?? string.Empty;
    if (stringID != null)
    {
      for (int index = 0; index < this.m_stringTables.Count; ++index)
      {
        Dictionary<string, string> textStrings = this.m_stringTables[index].TextStrings;
        string text;
        // An empty entry counts as missing, so the search continues into older tables.
        if (textStrings.TryGetValue(stringID, out text) && text != string.Empty)
          return text;
      }
    }
    // A missing ID, and a null ID when the marker is off, comes back as the ID itself.
    if (this.DisplayInvalidHashes)
      return this.m_invalidString;
    return stringID;
  }

  public string GetString(string stringID, params System.Object[] args)
  {
    if (stringID != null)
    {
      string text = this.GetString(stringID);
      // Formats only real translations. The marker, or an echoed ID, is returned unformatted,
      // including in DisplayStringIDs mode.
      if (text != this.m_invalidString && text != stringID)
        text = string.Format(this.CurrentCulture, text, args);
      return text;
    }
    return stringID;
  }

  public bool HasKey(string key)
  {
    if (key != null)
    {
      for (int index = 0; index < this.m_stringTables.Count; ++index)
      {
        LanguageStringTable mStringTable = this.m_stringTables[index];
        if (mStringTable.TextStrings.ContainsKey(key))
          return true;
      }
    }
    return false;
  }
}
