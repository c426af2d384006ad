/*
 * A shop button that buys a tower with experience and hands a fresh instance to
 * CreateTower.HoldTower. SwitchOff and SwitchOn set whether buying is allowed and show the
 * matching lock or unlock child.
 */
using UnityEngine;
using Assets.Source.Scripts.TowerTools;

public class ShopButton : Shop
{
	public GameObject tower;
	private bool _switchedOn = true;

	public void SwitchOff ()
	{
		_switchedOn = false;
		transform.FindChild( LockIcons.LOCK_NAME ).gameObject.SetActive( true );
		transform.FindChild( LockIcons.UNLOCK_NAME ).gameObject.SetActive( false );
	}

	public void SwitchOn ()
	{
		_switchedOn = true;
		transform.FindChild( LockIcons.LOCK_NAME ).gameObject.SetActive( false );
		transform.FindChild( LockIcons.UNLOCK_NAME ).gameObject.SetActive( true );
	}

	public void Buy ()
	{
		ShopItem item = tower.GetComponent<ShopItem>();
		// Both this button's switch and the item's own lock must allow the purchase.
		if ( _switchedOn && !item.locked )
			EmitInvoice( item, item.cost, Currency.Experience, InvoiceType.Tower );
	}

	protected override bool CheckForBuyLimit ()
	{
		return buyLimit == 0 || _buyCount < buyLimit;
	}

	protected override void OnAcceptInvoice ( Invoice invoice )
	{
		base.OnAcceptInvoice( invoice );
		CreateTower.HoldTower = (GameObject)Instantiate( tower );
	}
}
