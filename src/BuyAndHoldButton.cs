/*
 * A shop button that buys a boost, hands a fresh instance to CreateTower.HoldTower for placement,
 * and then locks itself for lockTime seconds.
 */
using UnityEngine;
using Assets.Source.Scripts.TowerTools;

public class BuyAndHoldButton : Shop
{
	public GameObject boost;
	public Currency currency;
	public bool locked;
	public float lockTime;
	public float _unlockTime;
	public float _unlockPassed;

	public void Buy ()
	{
		if ( locked ) return;
		ShopItem item = boost.GetComponent<ShopItem>();
		EmitInvoice( item, item.cost, currency, InvoiceType.Boost );
	}

	protected override bool CheckForBuyLimit ()
	{
		return buyLimit == 0 || _buyCount < buyLimit;
	}

	protected override void OnAcceptInvoice ( Invoice invoice )
	{
		base.OnAcceptInvoice( invoice );
		CreateTower.HoldTower = (GameObject)Instantiate( boost );
		locked = true;
		_unlockTime = Time.time + lockTime;
	}

	void Update ()
	{
		if ( locked )
		{
			// This counts the seconds since locking; with lockTime 10, three seconds after
			// acceptance it reads 3.
			_unlockPassed = lockTime - ( _unlockTime - Time.time );
			if ( Time.time >= _unlockTime )
			{
				locked = false;
				_unlockPassed = 0;
			}
		}
	}
}
