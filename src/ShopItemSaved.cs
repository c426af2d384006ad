/*
 * XML record of one shop item's locked flag and cost, embedded in Tower.
 */
using System.Xml.Serialization;

[XmlTypeAttribute("ShopItemSaved")]
public class ShopItemSaved {
    [XmlElementAttribute("locked")]
    public bool locked;

    [XmlElementAttribute("cost")]
    public float cost;

    public ShopItemSaved(
        bool locked,
        float cost)
    {
        this.locked = locked;
        this.cost = cost;
    }
    /// <summary>
    /// Parameterless constructor XmlSerializer needs to create instances on load.
    /// </summary>
    public ShopItemSaved() { }
}
