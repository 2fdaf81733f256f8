/*
 * Scene component that drives the shared Localiser. On Awake it sets the language from the
 * operating system and loads the configured table list; its Language setter switches language and
 * redraws every UILabelLocalised. Each frame it copies its DisplayStringIDs flag into the
 * localiser. While invalid-text display is on, it also toggles the localiser's placeholder marker
 * on a timer, so missing strings flash. A loader created when another already exists destroys
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class StringTableLoader : MonoBehaviour
{
  private static StringTableLoader m_instance = null;
  [SerializeField]
  private List<string> m_stringTablesToLoad;
  [HideInInspector]
  [SerializeField]
  private SystemLanguage m_currentLanguage = SystemLanguage.English;
  [SerializeField]
  private float m_flashFrequency = 2f;
  private float m_lastFlashTime;
  private bool m_displayInvalidText;

  public StringTableLoader()
  {
  }

  public static StringTableLoader Instance
  {
    get
    {
      return StringTableLoader.m_instance;
    }
  }

  public SystemLanguage Language
  {
    get
    {
      return this.m_currentLanguage;
    }
    set
    {
      Localiser.Instance.SetLanguage(value);
      this.m_currentLanguage = value;
      // Labels are refreshed only after the localiser has reloaded its tables for the new
      // language.
      StringTableLoader.RefreshAllLoadedText();
    }
  }

  public bool DisplayInvalidText
  {
    get
    {
      return this.m_displayInvalidText;
    }
    set
    {
      // Turning display off forces the marker off and redraws, so labels don't stay stuck showing
      // the marker from the last flash.
      if (!value && this.m_displayInvalidText)
      {
        Localiser.Instance.DisplayInvalidHashes = false;
        this.m_lastFlashTime = Time.time;
        StringTableLoader.RefreshAllLoadedText();
      }
      this.m_displayInvalidText = value;
    }
  }

  public bool DisplayStringIDs
  {
    get;
    set;
  }

  private static void RefreshAllLoadedText()
  {
    foreach (UnityEngine.Object labelObject in UnityEngine.Object.FindObjectsOfType(typeof (UILabelLocalised)))
    {
      UILabelLocalised uiLabelLocalised = labelObject as UILabelLocalised;
      uiLabelLocalised.RefreshText();
    }
  }

  public void LoadTables(Localiser locale)
  {
    if (this.m_stringTablesToLoad == null)
      return;
    foreach (string table in this.m_stringTablesToLoad)
      locale.LoadLanguageStringTable(table);
  }

  private void Awake()
  {
    // The count includes this component, so any second loader removes itself and m_instance keeps
    // the existing one.
    if (UnityEngine.Object.FindObjectsOfType(typeof (StringTableLoader)).Length > 1)
    {
      UnityEngine.Object.Destroy(this);
    }
    else
    {
      StringTableLoader.m_instance = this;
      Localiser.Instance.SetLanguage(Application.systemLanguage);
      // Reads back the language actually chosen, which is English when the system language is
      // unsupported.
      this.m_currentLanguage = Localiser.Instance.Language;
      this.LoadTables(Localiser.Instance);
      this.m_lastFlashTime = 0.0f;
      this.DisplayInvalidText = false;
    }
  }

  private void Update()
  {
    if (Localiser.Instance.DisplayStringIDs != this.DisplayStringIDs)
    {
      Localiser.Instance.DisplayStringIDs = this.DisplayStringIDs;
      StringTableLoader.RefreshAllLoadedText();
    }
    else
    {
      // A DisplayStringIDs change uses up the whole frame. Otherwise, with the default of 2, the
      // marker flips once more than 2 seconds have passed since the last flip.
      if (!this.m_displayInvalidText || Time.time - this.m_lastFlashTime <= this.m_flashFrequency)
        return;
      Localiser.Instance.DisplayInvalidHashes = !Localiser.Instance.DisplayInvalidHashes;
      this.m_lastFlashTime = Time.time;
      StringTableLoader.RefreshAllLoadedText();
    }
  }
}
