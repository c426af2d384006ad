/*
 * Base for shops that sell through an invoice exchange with the "gPlayer" object. EmitInvoice,
 * when the subclass limit check passes, stores an invoice and sends it as AcceptInvoice. The reply
 * comes back to CheckInvoice, which settles it by token and then calls the accept or decline hook.
 * Each shop counts its own purchases, and a static list shared by all shops keeps totals per type
 * name.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class Shop : MonoBehaviour 
{
	protected GameObject player;
	
	protected List<Invoice> _invoices = new List<Invoice>();

	public int buyLimit = 0;
	protected int _buyCount = 0;
	/// <summary>
	/// Unlike BuyCounter, this setter replaces the value.
	/// </summary>
	public int buyCount { get { return _buyCount; } set { _buyCount = value; } }

	protected static List<BuyCounter> _totalBuyCounters = new List<BuyCounter>();
	/// <summary>
	/// Through BuyCounter's adding setter, the value is added to the stored total, so 3 plus 2
	/// gives 5. A new type starts at buyCount.
	/// </summary>
	public static void SetTotalBuyCount ( string goodType, int buyCount ) 
	{
		bool finded = false;
		for ( int i = 0; i < _totalBuyCounters.Count; i++ ) 
		{
			if ( _totalBuyCounters[i].goodType == goodType ) 
			{
				_totalBuyCounters[i].buyCount = buyCount;
				finded = true;
			}
		}
		if ( !finded ) _totalBuyCounters.Add( new BuyCounter( goodType, buyCount ) );
	}

	public static int GetTotalBuyCount ( string goodType ) 
	{
		for ( int i = 0; i < _totalBuyCounters.Count; i++ ) 
		{
			if ( _totalBuyCounters[i].goodType == goodType ) 
				return _totalBuyCounters[i].buyCount;
		}
		return 0;
	}

	protected abstract bool CheckForBuyLimit ();

	protected virtual void Awake () 
	{
		// Subclasses that override Awake must call this one to get player set.
		player = GameObject.Find( "gPlayer" );
	}

	protected virtual void EmitInvoice ( ShopItem shopItem, float price, Currency currency, InvoiceType type ) 
	{
		if ( CheckForBuyLimit() ) 
		{
			Invoice invoice = new Invoice( _invoices.Count, shopItem, price, currency, type );
			_invoices.Add( invoice );
			player.SendMessage( "AcceptInvoice", new Message( gameObject, invoice ), SendMessageOptions.DontRequireReceiver );
		}
	}

	protected virtual void CheckInvoice ( Message msg ) 
	{
		Invoice reply = (Invoice)msg.data;
		if ( CheckInvoiceToken( reply ) ) 
		{
			if ( reply.accepted )
			{
				OnAcceptInvoice( reply );
			}
			else
			{
				OnDeclineInvoice( reply );
			}
		}
	}

	protected bool CheckInvoiceToken ( Invoice invoice ) 
	{
		foreach ( Invoice inv in _invoices )
		{
			if ( inv.token == invoice.token ) 
			{
				// The removal is followed straight away by return, so the enumeration never goes
				// on. Each invoice settles once, and unknown or used tokens are ignored.
				_invoices.Remove( inv );
				return true;
			}
		}
		return false;
	}

	protected virtual void OnAcceptInvoice ( Invoice invoice ) 
	{
		_buyCount++;
		// Totals are keyed by the concrete subclass name, and passing 1 adds one purchase to them.
		SetTotalBuyCount( GetType().ToString(), 1 );
	}

	protected virtual void OnDeclineInvoice ( Invoice invoice ) 
	{
	}
}

public class BuyCounter 
{
	public string goodType { get; private set; }
	private int _buyCount;
	
	public int buyCount
	{
		get { return _buyCount; }
		// Assigning adds the value to the current count instead of replacing it.
		set { _buyCount += value; }
	}
	
	public BuyCounter ( string goodType, int buyCount ) 
	{
		this.goodType = goodType;
		this._buyCount = buyCount;
	}
	
	public BuyCounter ( string goodType ) : this( goodType, 0 ) {}
}
