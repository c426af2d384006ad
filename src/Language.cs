/*
 * A language asset holding XML text files that are looked up by asset name. GetText finds the file
 * for a location, then the root's child named owner, then that node's child named key, and returns
 * its text. On any miss it asks the default language, and it returns output if it is the default.
 * The set, delete and resource methods do nothing here.
 */
using UnityEngine;
using System.Xml;

public class Language : ScriptableObject
{
  const string _defaultLocation = "common";

  public TextAsset[] xmlList = new TextAsset[0];

  public string defaultLocation {
    get { return _defaultLocation; }
  }

  public void SetText (string owner, string key, string data, string xmlFile = _defaultLocation)
  {
  }

  public string GetText (string owner, string key, string output = "", string location = _defaultLocation)
  {
    TextAsset xmlFile = FindTextAsset (location);
    if (xmlFile != null) {
      XmlDocument xmlDoc = new XmlDocument ();
      // The whole file is parsed on every call; nothing is cached between lookups.
      xmlDoc.LoadXml (xmlFile.text);
      XmlNode root = xmlDoc.DocumentElement;
      XmlNode ownerXmlNode = root.SelectSingleNode (owner);
      if (ownerXmlNode != null) {
        XmlNode xmlNode = ownerXmlNode.SelectSingleNode (key);
        if (xmlNode != null) {
          return xmlNode.InnerText;
        }
      }
    }
    // Falls back to the default language; a miss everywhere yields the output argument.
    if (this != LanguageManager.defaultLang) {
      return LanguageManager.defaultLang.GetText (owner, key, output, location);
    }
    return output;
  }

  public void DelText (string owner, string location = _defaultLocation, string key = null)
  {
  }

  public void SetResource (Object res, string location = _defaultLocation)
  {
  }

  public T GetResource<T> (Object res, string location = _defaultLocation) where T : Object
  {
  	return null;
  }

  public void DelResource (Object res, string location = _defaultLocation)
  {
  }

  TextAsset FindTextAsset (string name)
  {
    foreach (TextAsset ta in xmlList) {
      // The first asset whose name matches exactly wins.
      if (ta.name == name)
        return ta;
    }
    return null;
  }

  string ReadXML ()
  {
    return null;
  }
}
