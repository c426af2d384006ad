/*
 * Keeps a shop item's locked flag and cost as Base64 strings, so the XML never holds them
 * directly. The first setter call draws a per-instance key rk and stores rk cubed in rKeyTry, and
 * each value is scaled by rk squared before encoding. Getters rebuild rk from rKeyTry on every
 * read, so the order in which XmlSerializer fills members on load does not matter.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;

// ReSharper disable once CheckNamespace
[XmlTypeAttribute("ShopItemSavedObf")]
public class ShopItemSavedObf
{
    /// <summary>
    /// Base64 of the four float bytes of rk cubed; null until a value has been set or loaded.
    /// </summary>
    [XmlElementAttribute("xml-12175328023")]
    public string rKeyTry;

    /// <summary>
    /// Zero means no key has been drawn for this instance; it is not serialized and is rebuilt from
    /// rKeyTry.
    /// </summary>
    private int rk;

    [XmlIgnore]
    public bool locked { get { return DeObfBool(LockedObf); } set { LockedObf = ObfBool(value); } }

    [XmlElementAttribute("xml-1097452790")]
    public string lockedObf
    {
        get { return LockedObf; }
        set { LockedObf = value; }
    }

    private string LockedObf;

    [XmlIgnore]
    public float cost { get { return DeobfFloat(CostObf); } set { CostObf = ObfFloat(value); } }

    [XmlElementAttribute("xml3059661")]
    public string costObf
    {
        get { return CostObf; }
        set { CostObf = value; }
    }
    string CostObf;


    public ShopItemSavedObf(
        bool locked,
        float cost)
    {
        this.locked = locked;
        this.cost = cost;
    }

    public ShopItemSavedObf() { }

    //uncrack

    private string ObfBool(bool value)
    {
        if (rk == 0)
        {
            var rnd = new System.Random();
            // The upper bound is exclusive, so rk is 11 to 158.
            rk = rnd.Next(11, 159);
            float buff = Mathf.Pow(rk, 3);

            rKeyTry = Convert.ToBase64String(BitConverter.GetBytes(buff));


        }

        // Adds an even number to 0 or 1 so that parity carries the flag: with rk 12, true is
        // stored as 289 and false as 288.
        var tempVal = Convert.ToInt32(value) + (Mathf.Pow(rk, 2) * 2);
        return Convert.ToBase64String(BitConverter.GetBytes(tempVal));

    }
    private bool DeObfBool(string obfVal)
    {
        if (rKeyTry != null)
        {
            float keyCube = BitConverter.ToSingle(Convert.FromBase64String(rKeyTry), 0);
            // Takes the cube root of the stored float; Convert.ToInt32 rounds to nearest, so float
            // error such as 26.9999 comes back as 27.
            float keyRoot = Mathf.Pow(keyCube, 0.33333334f);
            rk = Convert.ToInt32(keyRoot);
        }

        // A missing value reads as false.
        if (obfVal == null) return false;

        var tempVal = BitConverter.ToSingle(Convert.FromBase64String(obfVal), 0);

        // Odd means true, matching the even offset ObfBool adds.
        return !(tempVal%2==0);

    }
    private string ObfFloat(float value)
    {
        if (rk == 0)
        {
            var rnd = new System.Random();
            rk = rnd.Next(11, 159);
            float buff = Mathf.Pow(rk, 3);

            rKeyTry = Convert.ToBase64String(BitConverter.GetBytes(buff));


        }
        // A cost of 2.5 with rk 12 is stored as 360.
        return Convert.ToBase64String(BitConverter.GetBytes(value * Mathf.Pow(rk, 2)));

    }
    private float DeobfFloat(string obfVal)
    {
        if (rKeyTry != null)
        {
            float keyCube = BitConverter.ToSingle(Convert.FromBase64String(rKeyTry), 0);
            float keyRoot = Mathf.Pow(keyCube, 0.33333334f);
            rk = Convert.ToInt32(keyRoot);
        }

        if (obfVal == null) return 0;

        // Divides by rk squared again, so 360 / 144 gives back 2.5; a missing value reads as 0.
        return BitConverter.ToSingle(Convert.FromBase64String(obfVal), 0) / Mathf.Pow(rk, 2);

    }
}
