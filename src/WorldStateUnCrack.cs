/*
 * Scrambled counterpart of the world save, with readable names replaced by coded element names.
 * Towers and shop towers are TowerObf records, the buttons use the Obf saved types, and boosts
 * stay plain BoostSaved records. Base health exists only as Base64 text: BaseHP goes through
 * ObfBaseHP and DeobfBaseHP, which use the TowerObf scheme with this object's own key recorded in
 * rKeyTry. Each tower carries its own separate key.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot ("xml-1854603201")]
[XmlInclude(typeof(TowerObf))]
[XmlInclude(typeof(BoostSaved))]
[XmlInclude(typeof(ShopItemSavedObf))]
[XmlInclude(typeof(BoostButtonSavedObf))]
[XmlInclude(typeof(SkillButtonSavedObf))]
public class WorldStateUnCrack
{
	private string BaseHPObf;
	
	[XmlArray ("xml-1783961942")]
	[XmlArrayItem ("xml-915082360")]
	public List<TowerObf> towers = new List<TowerObf> ();
	
	[XmlArray ("xml1995455824")]
	[XmlArrayItem ("xml-950414174")]
	public List<BoostSaved> boosts = new List<BoostSaved> ();
	
	[XmlArray ("xml2576150")]
	[XmlArrayItem ("xml-110058093")]
	public List<TowerObf> shopTowers = new List<TowerObf> ();
	
	[XmlArray ("xml-1792034178")]
	[XmlArrayItem ("xml-1304733547")]
	public List<BoostButtonSavedObf> boostButtons = new List<BoostButtonSavedObf> ();
	
	[XmlArray ("xml-1110977520")]
	[XmlArrayItem ("xml-867121981")]
	public List<SkillButtonSavedObf> skillButtons = new List<SkillButtonSavedObf> ();
	
	/// <summary>
	/// Zero until the first BaseHP write; it is not serialized and is rebuilt from rKeyTry whenever
	/// BaseHP is read.
	/// </summary>
	int rk;
	[XmlElement ("xml-11175328023")]
	public string rKeyTry;

	[XmlIgnore]
	public float BaseHP {
		get { return DeobfBaseHP (BaseHPObf); }
		set { BaseHPObf = ObfBaseHP (value); }
	}
	[XmlElement ("xml1982630841")]
	public string baseHPObf {
		get { return BaseHPObf; }
		set { BaseHPObf = value; }
	}
	
  public void AddTower (TowerObf tower)
  {
    towers.Add (tower);
  }

  public void AddShopTower(TowerObf tower) {
    shopTowers.Add (tower);
  }

  public void AddBoost (BoostSaved boost)
  {
    boosts.Add (boost);
  }

  public void AddBoostButton (BoostButtonSavedObf bbtn)
  {
    boostButtons.Add (bbtn);
  }

  public void AddSkillButton (SkillButtonSavedObf sbtn)
  {
    skillButtons.Add (sbtn);
  }
  
  string ObfBaseHP(float value)
  {
  	if (rk == 0) {
			System.Random r = new System.Random ();
			rk = r.Next (11, 159);
			float r3 = Mathf.Pow (rk, 3);
			rKeyTry = System.Convert.ToBase64String (System.BitConverter.GetBytes (r3));
		}
		// Health times rk squared as float bytes: 100 with rk 20 is stored as 40000.
		return System.Convert.ToBase64String (System.BitConverter.GetBytes (value * Mathf.Pow (rk, 2)));
  }
  
  float DeobfBaseHP(string obfVal)
  {
  	if (rKeyTry != null) {
			var r = System.BitConverter.ToSingle (System.Convert.FromBase64String (rKeyTry), 0);
			var r3 = Mathf.Pow (r, 0.33333333f);
			// Rounding the cube root recovers the integer key: a stored 8000 gives 20.
			rk = System.Convert.ToInt32 (r3);
		}
		// A save without base health reads as 0.
		if (obfVal == null)
			return 0f;
		return System.BitConverter.ToSingle (System.Convert.FromBase64String (obfVal), 0) / Mathf.Pow (rk, 2);
  }
}
