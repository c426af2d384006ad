/*
 * XML record pairing a skill button's name with its buy count; XmlSerializer uses the
 * parameterless constructor on load.
 */
using System.Xml.Serialization;

[XmlTypeAttribute("SkillButtonSaved")]
public class SkillButtonSaved {
    [XmlElementAttribute("name")]
    public string name;

    [XmlElementAttribute("buyCount")]
    public int buyCount;

    public SkillButtonSaved() { }

    public SkillButtonSaved(string name, int buyCount) {
        this.name = name;
        this.buyCount = buyCount;

    }
}
