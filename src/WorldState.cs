/*
 * Plain root for an XML save of the world: lists of placed towers, boosts, shop towers, boost
 * buttons and skill buttons, plus base health. The XmlInclude attributes let the serializer
 * recognise these types inside the lists. Each Add method only appends, so duplicates are kept in
 * the order added, and every list starts empty rather than null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot ("WorldState")]
[XmlInclude(typeof(Tower))]
[XmlInclude(typeof(BoostSaved))]
[XmlInclude(typeof(ShopItemSaved))]
[XmlInclude(typeof(BoostButtonSaved))]
[XmlInclude(typeof(SkillButtonSaved))]
public class WorldState
{
	[XmlArray ("Tower")]
	[XmlArrayItem ("TowerObject")]
	public List<Tower> towers = new List<Tower> ();
	
	[XmlArray ("Boost")]
	[XmlArrayItem ("BoostObject")]
	public List<BoostSaved> boosts = new List<BoostSaved> ();
	
	[XmlArray ("Shop")]
	[XmlArrayItem ("ShopTower")]
	public List<Tower> shopTowers = new List<Tower> ();
	
	[XmlArray ("BoostButtons")]
	[XmlArrayItem ("BoostButton")]
	public List<BoostButtonSaved> boostButtons = new List<BoostButtonSaved> ();
	
	[XmlArray ("SkillButtons")]
	[XmlArrayItem ("SkillButton")]
	public List<SkillButtonSaved> skillButtons = new List<SkillButtonSaved> ();
	
	[XmlElement ("BaseHP")]
	public float BaseHP;
	
	public void AddTower (Tower tower)
	{
		towers.Add (tower);
	}
	
	public void AddShopTower(Tower tower){
		shopTowers.Add (tower);
	}
	
	public void AddBoost (BoostSaved boost)
	{
		boosts.Add (boost);
	}
	
	public void AddBoostButton (BoostButtonSaved bbtn)
	{
		boostButtons.Add (bbtn);
	}
	
	public void AddSkillButton (SkillButtonSaved sbtn)
	{
		skillButtons.Add (sbtn);
	}
}
