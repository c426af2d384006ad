/*
 * A shop button that buys a skill at a fixed price. On acceptance it sends ApplySkill to this
 * object's components and raises the static OnPurchase.
 */
using UnityEngine;
using System;

public class BuySkillButton : Shop
{
	public static Action OnPurchase;
	public float price;
	public Currency currency;

	public void Buy ()
	{
		EmitInvoice( null, price, currency, InvoiceType.Skill );
	}

	protected override bool CheckForBuyLimit ()
	{
		return buyLimit == 0 || _buyCount < buyLimit;
	}

	protected override void OnAcceptInvoice ( Invoice invoice )
	{
		base.OnAcceptInvoice( invoice );
		// the skill component on this button applies the effect
		gameObject.SendMessage( "ApplySkill", SendMessageOptions.DontRequireReceiver );
		if ( OnPurchase != null ) OnPurchase();
	}
}
