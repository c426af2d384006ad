/*
 * A component that translates its own GameObject, using the object's name as the owner node in the
 * language XML. Awake registers it with LanguageManager and, when switchObject is set, captures
 * its children. GetVocabulary fills the text array from keys Voc_0, Voc_1 and on, sets GUIText and
 * UI Text from the GUIText and UIText keys, and shows the child named after the language. It
 * reruns on every language switch, and on Start and OnEnable when getLangOnEnable is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class Vocabulary : MonoBehaviour
{
  public string location;
  public bool translateRenderer;
  public bool translateUIImage;
  public bool switchObject;
  GameObject[] childsToSwitch;
  Text uiText;
  Image uiImage;
  public string[] text;
  private string[] textPrev;
  LanguageManager lm;
  public bool getLangOnEnable = true;

  string nodeName { get { return gameObject.name; } }

  // Use this for getting a reference
  void Awake ()
  {
    lm = LanguageManager.GetInstance ();
    if (string.IsNullOrEmpty (location))
      location = LanguageManager.currentLang.defaultLocation;
    lm.AddVoc (this);
    if (switchObject) {
      // Children are captured once here, so ones added later are never switched.
      childsToSwitch = new GameObject[transform.childCount];
      for (int i = 0; i < childsToSwitch.Length; i++) {
        childsToSwitch [i] = transform.GetChild (i).gameObject;
      }
    }
  }

  void Start ()
  {
    if (getLangOnEnable)
      GetVocabulary (LanguageManager.currentLang);
  }

  void OnEnable ()
  {
    if (getLangOnEnable)
      GetVocabulary (LanguageManager.currentLang);
  }

  public void GetVocabulary (Language lang)
  {
    for (int i = 0; i < text.Length; i++) {
      // The current entry is passed as output, which GetText returns on a full miss, so an
      // unmatched key keeps the entry.
      text [i] = lang.GetText (nodeName, "Voc_" + i, text [i], location);
    }

    if (guiText != null) {
      string _text = lang.GetText (nodeName, "GUIText", null, location);
      // Text is overwritten only when a translation exists.
      if (_text != null) {
        guiText.text = _text;
      }
    }

    uiText = gameObject.GetComponent<Text> ();
    if (uiText != null) {
      string _uiText = lang.GetText (nodeName, "UIText", null, location);
      if (_uiText != null) {
        uiText.text = _uiText;
      }
    }

    if (switchObject) {
      bool IsFound = false;
      foreach (GameObject go in childsToSwitch) {
        if (go.name == lang.name) {
          go.SetActive (true);
          IsFound = true;
        } else {
          go.SetActive (false);
        }
      }
      // If no child matches the language, the child named after the default language is shown
      // instead.
      if (!IsFound) {
        foreach (GameObject go in childsToSwitch) {
          if (go.name == LanguageManager.defaultLang.name) {
            go.SetActive (true);
          }
        }
      }
    }
  }

  public void PutVocabularyToLang (Language lang)
  {
  }
}
