/*
 * Saves one tower for the XML save file, and most of its values exist only as scrambled Base64
 * text. Each plain property (level, power, speed, the support flags and effects, base attack
 * values) is XmlIgnore and goes through the Obf and Deobf helpers. A paired string property hands
 * the stored text to the serializer unchanged. All helpers share one per-instance key rk: the
 * first write picks it and records its cube in rKeyTry, and every read rebuilds rk from rKeyTry,
 * so rKeyTry must be saved with the scrambled fields. The nano values and position are written
 * plainly.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;

[XmlType("TowerObf")]
public class TowerObf
{
	/// <summary>
	/// Backing stores for the scrambled properties; each holds Base64 text, never the plain value,
	/// and stays null until its property is first set.
	/// </summary>
	private string LevelObf;
	private string PowerObf;
	private string SpeedObf;
	private string PowerSupportOnObf;
	private string SpeedSupportOnObf;
	private string PowerSupportEffectObf;
	private string SpeedSupportEffectObf;
	private string BaseAttackPowerObf;
	private string BaseAttackIntervalObf;
	
	/// <summary>
	/// The plain name is not written; nameBase carries it as Base64 text instead.
	/// </summary>
	[XmlIgnore]
	public string name;

	[XmlElement ("nanoPowerSupportEffect")]
	public float nanoPowerSupportEffect;
	[XmlElement ("nanoSpeedSupportEffect")]
	public float nanoSpeedSupportEffect;
	[XmlElement ("nanoPowerSupportOn")]
	public bool nanoPowerSupportOn;
	[XmlElement ("nanoSpeedSupportOn")]
	public bool nanoSpeedSupportOn;
	
	/// <summary>
	/// Key shared by every helper of this instance, where zero means not chosen yet; it is not
	/// serialized, so after loading it comes back from rKeyTry on the first read.
	/// </summary>
	int rk;
	/// <summary>
	/// Holds rk cubed as the four bytes of a float in Base64, so rk can be restored by a cube root.
	/// </summary>
	[XmlElement ("xml-13475328023")]
	public string rKeyTry;
	
	[XmlElement ("xml80089127")]
	public ShopItemSavedObf shopItem;
	
	/// <summary>
	/// Every assignment to a scrambled property runs its setter, so on a new instance the first one
	/// (level) picks the key and the rest reuse it.
	/// </summary>
	public TowerObf (int level, string name, Vector3 position, float power, float speed, ShopItemSavedObf shopItem, bool powerSupportOn, bool speedSupportOn, float powerSupportEffect, float speedSupportEffect, float baseAttackPower, float baseAttackInterval, float nanoPowerSupportEffect, float nanoSpeedSupportEffect, bool nanoPowerSupportOn, bool nanoSpeedSupportOn)
	{
		this.level = level;
		this.name = name;
		this.position = position;
		this.power = power;
		this.speed = speed;
		this.shopItem = shopItem;
		this.powerSupportOn = powerSupportOn;
		this.speedSupportOn = speedSupportOn;
		this.powerSupportEffect = powerSupportEffect;
		this.speedSupportEffect = speedSupportEffect;
		this.baseAttackPower = baseAttackPower;
		this.baseAttackInterval = baseAttackInterval;
		this.nanoPowerSupportEffect = nanoPowerSupportEffect;
		this.nanoSpeedSupportEffect = nanoSpeedSupportEffect;
		this.nanoPowerSupportOn = nanoPowerSupportOn;
		this.nanoSpeedSupportOn = nanoSpeedSupportOn;
	}
	
	/// <summary>
	/// For towers without support boosts: flags false and every effect and base attack value zero.
	/// </summary>
	public TowerObf (int level, string name, Vector3 position, float power, float speed, ShopItemSavedObf shopItem) : this(level, name, position, power, speed, shopItem, false, false, 0f, 0f, 0f, 0f, 0f, 0f, false, false) {
	}
	
	/// <summary>
	/// XmlSerializer needs a parameterless constructor, and it then fills the object through the
	/// property setters.
	/// </summary>
	public TowerObf() {}
	
	string ObfInt(int value)
	{
		// The key is picked lazily on the first write; later writes keep it so all fields of the
		// instance share it.
		if (rk == 0) {
			System.Random r = new System.Random ();
			// The upper bound of Next is exclusive, so rk is 11..158 and its cube is at most
			// 3,944,312, which a float holds exactly.
			rk = r.Next (11, 159);
			float r3 = Mathf.Pow (rk, 3);
			rKeyTry = System.Convert.ToBase64String (System.BitConverter.GetBytes (r3));
		}
		// The value times rk squared is stored as float bytes; with rk 12, level 3 becomes 432. It
		// is exact while the product stays under 2^24.
		return System.Convert.ToBase64String (System.BitConverter.GetBytes (value * Mathf.Pow (rk, 2)));
	}
	
	int DeobfInt(string obfVal)
	{
		// rk is rebuilt from rKeyTry on every read because rk itself is not saved; without rKeyTry
		// the current rk is used.
		if (rKeyTry != null) {
			var r = System.BitConverter.ToSingle (System.Convert.FromBase64String (rKeyTry), 0);
			// The floating-point cube root can land slightly off the integer, so ToInt32 rounds
			// it; 1728 gives back 12.
			var r3 = Mathf.Pow (r, 0.33333333f);
			rk = System.Convert.ToInt32 (r3);
		}
		// An unset field reads as 0.
		if (obfVal == null)
			return 0;
		// Dividing by rk squared and rounding reverses ObfInt: 432 with rk 12 gives 3.
		return System.Convert.ToInt32 (System.BitConverter.ToSingle (System.Convert.FromBase64String (obfVal), 0) / Mathf.Pow (rk, 2));
	}
	
	
	string ObfBool(bool value)
	{
		if (rk == 0) {
			System.Random r = new System.Random ();
			rk = r.Next (11, 159);
			float r3 = Mathf.Pow (rk, 3);
			rKeyTry = System.Convert.ToBase64String (System.BitConverter.GetBytes (r3));
		}
		// Stores 0 or 1 plus twice rk squared, and the added part is always even, so parity
		// carries the flag: with rk 12, true is 289 and false is 288.
		var o = System.Convert.ToInt32 (value) + (Mathf.Pow (rk, 2) * 2f);
		return System.Convert.ToBase64String (System.BitConverter.GetBytes (o));
	}
	
	bool DeObfBool(string obfVal)
	{
		if (rKeyTry != null) {
			var r = System.BitConverter.ToSingle (System.Convert.FromBase64String (rKeyTry), 0);
			var r3 = Mathf.Pow (r, 0.33333333f);
			rk = System.Convert.ToInt32 (r3);
		}
		if (obfVal == null)
			return false;
		float a = System.BitConverter.ToSingle (System.Convert.FromBase64String (obfVal), 0);
		// An odd decoded number means true, as 289 % 2 is 1; the parity test does not need the
		// rebuilt key.
		return !(a % 2f == 0);
	}
	
	string ObfFloat(float value)
	{
		if (rk == 0) {
			System.Random r = new System.Random ();
			rk = r.Next (11, 159);
			float r3 = Mathf.Pow (rk, 3);
			rKeyTry = System.Convert.ToBase64String (System.BitConverter.GetBytes (r3));
		}
		// Same scaling as ObfInt but keeps the fraction: power 2.5 with rk 12 is stored as 360.
		return System.Convert.ToBase64String (System.BitConverter.GetBytes (value * Mathf.Pow (rk, 2)));
	}
	
	float DeobfFloat(string obfVal)
	{
		if (rKeyTry != null) {
			var r = System.BitConverter.ToSingle (System.Convert.FromBase64String (rKeyTry), 0);
			var r3 = Mathf.Pow (r, 0.33333333f);
			rk = System.Convert.ToInt32 (r3);
		}
		if (obfVal == null)
			return 0f;
		// The value is exact only with the same rk used for writing; a mismatched rKeyTry gives a
		// wrong number, not an error.
		return System.BitConverter.ToSingle (System.Convert.FromBase64String (obfVal), 0) / Mathf.Pow (rk, 2);
	}
	
	[XmlIgnore]
	public int level {
		get { return DeobfInt (LevelObf); }
		set { LevelObf = ObfInt (value); }
	}
	/// <summary>
	/// Passes stored text through unchanged, so loading does not scramble it a second time.
	/// </summary>
	[XmlElement ("xml73313124")]
	public string levelObf {
		get { return LevelObf; }
		set { LevelObf = value; }
	}
  
	[XmlElement ("xml3373707")]
	public string nameBase {
		// Uses Encoding.Default both ways, so the name round-trips when the same default encoding
		// is used for writing and reading.
		get { return Convert.ToBase64String (Encoding.Default.GetBytes (name)); }
		set { name = Encoding.Default.GetString (Convert.FromBase64String (value)); }
	}
  
	[XmlElement ("Position")]
	public Vector3 position { get; set; }
	
	[XmlIgnore]
	public float power {
		get { return DeobfFloat (PowerObf); }
		set { PowerObf = ObfFloat (value); }
	}
	[XmlElement ("xml812449097")]
	public string powerObf {
		get { return PowerObf; }
		set { PowerObf = value; }
	}
	
	[XmlIgnore]
	public float speed {
		get { return DeobfFloat (SpeedObf); }
		set { SpeedObf = ObfFloat (value); }
	}
	[XmlElement ("xml77306085")]
	public string speedObf {
		get { return SpeedObf; }
		set { SpeedObf = value; }
	}
	
	[XmlIgnore]
	public bool powerSupportOn {
		get { return DeObfBool (PowerSupportOnObf); }
		set { PowerSupportOnObf = ObfBool (value); }
	}
	[XmlElement ("xml-280968375")]
	public string powerSupportOnObf {
		get { return PowerSupportOnObf; }
		set { PowerSupportOnObf = value; }
	}
	
	[XmlIgnore]
	public bool speedSupportOn {
		get { return DeObfBool (SpeedSupportOnObf); }
		set { SpeedSupportOnObf = ObfBool (value); }
	}
	[XmlElement ("xml-862011767")]
	public string speedSupportOnObf {
		get { return SpeedSupportOnObf; }
		set { SpeedSupportOnObf = value; }
	}
	
	[XmlIgnore]
	public float powerSupportEffect {
		get { return DeobfFloat (PowerSupportEffectObf); }
		set { PowerSupportEffectObf = ObfFloat (value); }
	}
	[XmlElement ("xml2050576775")]
	public string powerSupportEffectObf {
		get { return PowerSupportEffectObf; }
		set { PowerSupportEffectObf = value; }
	}
	
	[XmlIgnore]
	public float speedSupportEffect {
		get { return DeobfFloat (SpeedSupportEffectObf); }
		set { SpeedSupportEffectObf = ObfFloat (value); }
	}
	[XmlElement ("xml-1186396869")]
	public string speedSupportEffectObf {
		get { return SpeedSupportEffectObf; }
		set { SpeedSupportEffectObf = value; }
	}
	
	[XmlIgnore]
	public float baseAttackPower {
		get { return DeobfFloat (BaseAttackPowerObf); }
		set { BaseAttackPowerObf = ObfFloat (value); }
	}
	[XmlElement ("xml558229817")]
	public string baseAttackPowerObf {
		get { return BaseAttackPowerObf; }
		set { BaseAttackPowerObf = value; }
	}
	
	[XmlIgnore]
	public float baseAttackInterval {
		get { return DeobfFloat (BaseAttackIntervalObf); }
		set { BaseAttackIntervalObf = ObfFloat (value); }
	}
	[XmlElement ("xml1675770892")]
	public string baseAttackIntervalObf {
		get { return BaseAttackIntervalObf; }
		set { BaseAttackIntervalObf = value; }
	}
	
	
}
