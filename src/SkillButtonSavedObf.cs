/*
 * Stores a skill button's name and buy count in XML as Base64 strings. The count uses the same
 * keyed scheme as ShopItemSavedObf: a random rk is drawn on the first buyCount set, rk cubed is
 * kept in rKeyTry, and the count is scaled by rk squared.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;
[XmlTypeAttribute("SkillButtonSavedObf")]
public class SkillButtonSavedObf
{
    [XmlElementAttribute("xml-12375328023")]
    public string rKeyTry;
    private int rk;

    [XmlElementAttribute("xml3373707")]
    public string nameBase
    {
        // The name travels as Base64 of its Encoding.Default bytes; both directions use that
        // encoding, so reading must see the same default as writing.
        get { return Convert.ToBase64String(Encoding.Default.GetBytes(name)); }
        set { name = Encoding.Default.GetString(Convert.FromBase64String(value)); }
    }
    [XmlIgnore]
    public string name;

    [XmlIgnore]
    public int buyCount { get { return DeobfInt(BuyCount); } set { BuyCount = ObfInt(value); } }

    [XmlElementAttribute("xml-1010104791")]
    public string buyCountObf
    {
        get { return BuyCount; }
        set { BuyCount = value; }
    }
    string BuyCount;

    public SkillButtonSavedObf() { }

    public SkillButtonSavedObf(string name, int buyCount)
    {
        this.name = name;
        this.buyCount = buyCount;

    }

    //uncrack

    private string ObfInt(int value)
    {
        if (rk == 0)
        {
            var rnd = new System.Random();
            // rk lands in 11 to 158, and only the first call draws it.
            rk = rnd.Next(11, 159);
            float buff = Mathf.Pow(rk, 3);

            rKeyTry = Convert.ToBase64String(BitConverter.GetBytes(buff));


        }
        // A count of 3 with rk 20 is stored as the float 1200.
        return Convert.ToBase64String(BitConverter.GetBytes(value * Mathf.Pow(rk, 2)));

    }
    private int DeobfInt(string obfVal)
    {
        if (rKeyTry != null)
        {
            float keyCube = BitConverter.ToSingle(Convert.FromBase64String(rKeyTry), 0);
            float keyRoot = Mathf.Pow(keyCube, 0.33333334f);
            // The cube root of 8000 comes back as about 20 and rounds to 20.
            rk = Convert.ToInt32(keyRoot);
        }

        // 1200 / 400 gives 3; Convert.ToInt32 rounds any float remainder to the nearest count.
        return Convert.ToInt32(BitConverter.ToSingle(Convert.FromBase64String(obfVal), 0) / Mathf.Pow(rk, 2));

    }
}
