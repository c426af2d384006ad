/*
 * Holds shared enums and small data carriers. Message pairs a sender with an untyped payload, and
 * Invoice records one purchase request. Wallet keeps an experience balance locally but reads and
 * writes a nanometal balance through AppState.storeManager.
 */
using UnityEngine;

public enum Currency { Experience, Nanometal }

public enum InvoiceType { Tower, Boost, Skill }

public enum UnitTags { Base }

public enum AudioEvent { OnPlace, OnDestroy, OnAttack }

public enum FXEvents { Null, OnPlace, OnDestroy }

public enum PlayerPrefKeys { WaveNumber, LeaderBoardActive, Experiance }

public class Message
{
	public GameObject sender;
	public object data;

	public Message ( GameObject sender, object data )
	{
		this.sender = sender;
		this.data = data;
	}
}

public class Sum
{
	public float value;
	public Currency currency;

	public Sum ( float value, Currency currency )
	{
		this.value = value;
		this.currency = currency;
	}
}

public class Damage
{
	public float value;

	public Damage ( float value )
	{
		this.value = value;
	}
}

public class TempExposure
{
	public float time;
	public float exposure;

	public TempExposure ( float time, float exposure )
	{
		this.time = time;
		this.exposure = exposure;
	}
}

public class Invoice
{
	public int token;
	public ShopItem item;
	public float price;
	public Currency currency;
	public InvoiceType type;
	public bool accepted;

	public Invoice ( int token, ShopItem item, float price, Currency currency, InvoiceType type )
	{
		this.token = token;
		this.item = item;
		this.price = price;
		this.currency = currency;
		this.type = type;
	}
}

public class Wallet
{
	public Currency currency { get; private set; }
	private float _balance;

	// a nanometal wallet is the store's balance
	public float balance
	{
		get
		{
			if ( currency == Currency.Nanometal ) return AppState.storeManager.getNanometalBalance();
			return _balance;
		}
		set
		{
			if ( currency == Currency.Nanometal )
			{
				// Fractions are cut off. For example, a store at 50 set to 45.7 gives (int)45.7 =
				// 45 and a change of -5, so takeNanometals(5) is called.
				int change = (int)value - AppState.storeManager.getNanometalBalance();
				if ( change > 0 ) AppState.storeManager.giveNanometals( change );
				else if ( change < 0 ) AppState.storeManager.takeNanometals( -change );
			}
			else _balance = value;
		}
	}

	public Wallet ( float balance, Currency currency )
	{
		this.currency = currency;
		// A nanometal wallet keeps this starting value but reads the store balance instead.
		_balance = balance;
	}
}
