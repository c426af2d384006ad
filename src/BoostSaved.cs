/*
 * Saved form of a boost: a Tower record built with level fixed at zero, plus a plainly stored
 * remainTime value.
 */
using UnityEngine;
using System.Xml.Serialization;

[XmlType ("BoostSaved")]
public class BoostSaved : Tower
{
	[XmlElement ("remainTime")]
	public float remainTime;

	public BoostSaved() : base ()
	{
	}

	public BoostSaved (float remainTime, string name, Vector3 position, float power, float speed, float radius, ShopItemSaved shopItem) : base (0, name, position, power, speed, radius, shopItem)
	{
		this.remainTime = remainTime;
	}
}
