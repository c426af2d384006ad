/*
 * Holds the player's experience and nanometal wallets. Start loads the experience balance through
 * UnCrack, adds any pending BonusEx amount from PlayerPrefs, then resets BonusEx to 0 and saves,
 * so the bonus is applied only once. Sum messages add to a wallet. Invoices are paid only when the
 * balance covers the price, and each invoice is sent back to the sender's CheckInvoice.
 * SaveBalance writes experience alone.
 */
using UnityEngine;

public class gPlayer : MonoBehaviour
{
	public Wallet experience = new Wallet( 0f, Currency.Experience );
	public Wallet nanometals = new Wallet( 0f, Currency.Nanometal );

	void Start ()
	{
		experience.balance = UnCrack.GetFloat( PlayerPrefKeys.Experiance.ToString(), 0f );
		int bonus = PlayerPrefs.GetInt( "BonusEx", 0 );
		if ( bonus != 0 )
		{
			experience.balance += bonus;
			PlayerPrefs.SetInt( "BonusEx", 0 );
			SaveBalance();
		}
	}

	private Wallet GetWallet ( Currency currency )
	{
		// Any currency other than Nanometal falls to the experience wallet.
		return currency == Currency.Nanometal ? nanometals : experience;
	}

	public void SetBalance ( Message msg )
	{
		Sum sum = (Sum)msg.data;
		GetWallet( sum.currency ).balance += sum.value;
	}

	public void AcceptInvoice ( Message msg )
	{
		Invoice invoice = (Invoice)msg.data;
		Wallet wallet = GetWallet( invoice.currency );
		// Equal amounts pass: a balance of 10 and a price of 10 pay and leave 0.
		invoice.accepted = wallet.balance >= invoice.price;
		if ( invoice.accepted ) wallet.balance -= invoice.price;
		msg.sender.SendMessage( "CheckInvoice", new Message( gameObject, invoice ), SendMessageOptions.DontRequireReceiver );
	}

	public void SaveBalance ()
	{
		UnCrack.SetFloat( PlayerPrefKeys.Experiance.ToString(), experience.balance );
	}

	public void SetExperiance ( int value )
	{
		experience.balance += value;
	}

	public void ResetExperience ()
	{
		experience.balance = 0f;
		SaveBalance();
	}
}
