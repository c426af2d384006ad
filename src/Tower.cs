/*
 * XML record of one placed tower. It holds level, name, world position, power, speed and radius,
 * its ShopItemSaved data, four support on/off flags with matching effect values, and base attack
 * power and interval. Each member maps to a named XML element, so changing an element string
 * leaves that member unfilled when older files load. Serializator registers this type as an extra
 * type for WorldState.
 */
using System.Xml.Serialization;
using UnityEngine;

[XmlTypeAttribute("Tower")]
public class Tower {
    [XmlElementAttribute("Level")]
    public int level;

    [XmlElementAttribute("Name")]
    public string name { get; set; }

    [XmlElementAttribute("Power")]
    public float power;

    [XmlElementAttribute("Speed")]
    public float speed;

    [XmlElementAttribute("Radius")]
    public float radius;

    /// <summary>
    /// XmlSerializer writes Vector3 through its public x, y and z fields.
    /// </summary>
    [XmlElementAttribute("Position")]
    public Vector3 position { get; set; }

    /// <summary>
    /// Nested plain ShopItemSaved, not the Obf variant.
    /// </summary>
    [XmlElementAttribute("ShopItem")]
    public ShopItemSaved shopItem;

    [XmlElementAttribute("powerSupportOn")]
    public bool powerSupportOn;

    [XmlElementAttribute("nanoPowerSupportOn")]
    public bool nanoPowerSupportOn;

    [XmlElementAttribute("speedSupportOn")]
    public bool speedSupportOn;

    [XmlElementAttribute("nanoSpeedSupportOn")]
    public bool nanoSpeedSupportOn;

    [XmlElementAttribute("powerSupportEffect")]
    public float powerSupportEffect;

    [XmlElementAttribute("nanoPowerSupportEffect")]
    public float nanoPowerSupportEffect;

    [XmlElementAttribute("speedSupportEffect")]
    public float speedSupportEffect;

    [XmlElementAttribute("nanoSpeedSupportEffect")]
    public float nanoSpeedSupportEffect;

    [XmlElementAttribute("baseAttackPower")]
    public float baseAttackPower;

    [XmlElementAttribute("baseAttackInterval")]
    public float baseAttackInterval;

    /// <summary>
    /// Argument order differs from field order: position comes third, before power.
    /// </summary>
    public Tower(
        int level,
        string name,
        Vector3 position,
        float power,
        float speed,
        float radius,
        ShopItemSaved shopItem,
        bool powerSupportOn,
        bool nanoPowerSupportOn,
        bool speedSupportOn,
        bool nanoSpeedSupportOn,
        float powerSupportEffect,
        float nanoPowerSupportEffect,
        float speedSupportEffect,
        float nanoSpeedSupportEffect,
        float baseAttackPower,
        float baseAttackInterval)
    {
        this.level = level;
        this.name = name;
        this.position = position;
        this.power = power;
        this.speed = speed;
        this.radius = radius;
        this.shopItem = shopItem;
        this.powerSupportOn = powerSupportOn;
        this.nanoPowerSupportOn = nanoPowerSupportOn;
        this.speedSupportOn = speedSupportOn;
        this.nanoSpeedSupportOn = nanoSpeedSupportOn;
        this.powerSupportEffect = powerSupportEffect;
        this.nanoPowerSupportEffect = nanoPowerSupportEffect;
        this.speedSupportEffect = speedSupportEffect;
        this.nanoSpeedSupportEffect = nanoSpeedSupportEffect;
        this.baseAttackPower = baseAttackPower;
        this.baseAttackInterval = baseAttackInterval;
    }

    /// <summary>
    /// For towers without support data: chains to the full constructor with all four flags false
    /// and the six remaining floats 0, including baseAttackPower and baseAttackInterval.
    /// </summary>
    public Tower(int level, string name, Vector3 position, float power, float speed, float radius, ShopItemSaved shopItem) :this(level, name, position, power, speed, radius, shopItem, false, false, false, false, 0, 0, 0, 0, 0, 0) {}

    /// <summary>
    /// Parameterless constructor XmlSerializer needs on load.
    /// </summary>
    public Tower() {}
}
