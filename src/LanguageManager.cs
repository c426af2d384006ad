/*
 * A single shared manager that loads languages from Resources under Locale and tracks the current,
 * previous and default one. The static instance is built when the class is first used, and its
 * constructor loads English as both default and current. Switching language records the previous
 * one and re-translates every registered Vocabulary. The list is walked backwards so entries can
 * be removed during the loop.
 */
using System.Collections.Generic;

using UnityEngine;

public class LanguageManager
{
  const string _defaultLangName = "English";
  const string _langsPath = "Locale";
  static Language _currentLang;
  Language _prevLang;
  static Language _defaultLang;

  private static LanguageManager _instance = new LanguageManager ();

  List<Vocabulary> voclist = new List<Vocabulary> ();
  /// <summary>
  /// Runs once, from the static initializer; if the asset is missing, Resources.Load returns null
  /// for both languages.
  /// </summary>
  private LanguageManager ()
  {
    _defaultLang = _currentLang = Resources.Load<Language> (string.Format ("{0}/{1}", langsPath, _defaultLangName));
  }

  public static LanguageManager GetInstance ()
  {
    return _instance;
  }

  public static Language currentLang {
    get { return _currentLang; }
  }

  public Language prevLang {
    get { return _prevLang; }
  }

  public static Language defaultLang {
    get { return _defaultLang; }
  }

  public string langsPath {
    get { return _langsPath; }
  }

  public Language[] GetLangList ()
  {
    return Resources.LoadAll<Language> (_langsPath);
  }

  public Language GetLangByName (string name)
  {
    foreach (Language lang in GetLangList ()) {
      if (lang.name == name)
        return lang;
    }
    return null;
  }

  public void ChoseLang (string name)
  {
    // A name matching no asset gives null, and SwitchLangTo is still called with it.
    SwitchLangTo (GetLangByName (name));
  }

  public void ChoseLang (Language lang)
  {
    SwitchLangTo (lang);
  }

  void SwitchLangTo (Language lang)
  {
    _prevLang = _currentLang;
    _currentLang = lang;
    for (int i = voclist.Count - 1; i >= 0; i--) {
      // Destroyed Vocabulary components compare equal to null under Unity's overloaded operator,
      // so they are removed instead of updated.
      if (voclist [i] != null) {
        voclist [i].GetVocabulary (_currentLang);
      } else {
        DelVoc (voclist [i]);
      }
    }
  }

  public void AddVoc (Vocabulary voc)
  {
    voclist.Add (voc);
  }

  public void DelVoc (Vocabulary voc)
  {
    voclist.Remove (voc);
  }
}
