// Stand-in for Soomla Store's store, events and inventory (plug-in not available here); the market answers every purchase unpaid.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store
{
	public class VirtualItemNotFoundException : Exception
	{
		public VirtualItemNotFoundException(string itemId) : base("Virtual item was not found: " + itemId) { }
	}

	public static class StoreEvents
	{
		public static event Action OnSoomlaStoreInitialized;
		public static event Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged;
		public static event Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;

		internal static void StoreInitialized() { OnSoomlaStoreInitialized?.Invoke(); }
		internal static void CurrencyBalanceChanged(VirtualCurrency c, int balance, int added) { OnCurrencyBalanceChanged?.Invoke(c, balance, added); }
		/// <summary>
		/// The event gets an empty payload and an empty extra dictionary, whereas the real market
		/// passes the purchase's developer payload and store-specific details.
		/// </summary>
		internal static void MarketPurchase(PurchasableVirtualItem pvi) { OnMarketPurchase?.Invoke(pvi, string.Empty, new Dictionary<string, string>()); }
	}

	public static class SoomlaStore
	{
		// Test code alone may set this: the market then answers paid and BuyItem credits the item.
		public static bool MarketPaidForTests;

		internal static readonly Dictionary<string, VirtualItem> items = new Dictionary<string, VirtualItem>();

		public static void Initialize(IStoreAssets assets)
		{
			items.Clear();
			foreach (VirtualItem i in assets.GetCurrencies()) items[i.ItemId] = i;
			foreach (VirtualItem i in assets.GetGoods()) items[i.ItemId] = i;
			foreach (VirtualItem i in assets.GetCurrencyPacks()) items[i.ItemId] = i;
			StoreEvents.StoreInitialized();
		}
	}

	public static class StoreInventory
	{
		private static string Key(string itemId) { return "soomla_balance_" + itemId; }

		/// <summary>
		/// An unknown id gives 0 here, and GiveItem and TakeItem change its stored balance anyway,
		/// whereas the real inventory throws VirtualItemNotFoundException for an id that is not in
		/// the store assets.
		/// </summary>
		public static int GetItemBalance(string itemId)
		{
			return PlayerPrefs.GetInt(Key(itemId), 0);
		}

		public static void GiveItem(string itemId, int amount)
		{
			VirtualItem item;
			SoomlaStore.items.TryGetValue(itemId, out item);
			int balance = GetItemBalance(itemId);
			if (item is LifetimeVG) amount = (amount > 0 && balance < 1) ? 1 : 0;
			SetBalance(item, itemId, balance + amount, amount);
		}

		public static void TakeItem(string itemId, int amount)
		{
			VirtualItem item;
			SoomlaStore.items.TryGetValue(itemId, out item);
			int balance = Math.Max(0, GetItemBalance(itemId) - amount);
			SetBalance(item, itemId, balance, balance - GetItemBalance(itemId));
		}

		private static void SetBalance(VirtualItem item, string itemId, int balance, int added)
		{
			PlayerPrefs.SetInt(Key(itemId), balance);
			if (item is VirtualCurrency) StoreEvents.CurrencyBalanceChanged((VirtualCurrency)item, balance, added);
		}

		public static void BuyItem(string itemId)
		{
			VirtualItem item;
			if (!SoomlaStore.items.TryGetValue(itemId, out item) || !(item is PurchasableVirtualItem))
				throw new VirtualItemNotFoundException(itemId);
			PurchaseWithMarket market = ((PurchasableVirtualItem)item).PurchaseType as PurchaseWithMarket;
			string product = market != null ? market.MarketItem.ProductId : itemId;
			if (!SoomlaStore.MarketPaidForTests)
			{
				Debug.Log("Market: purchase of " + product + " not paid; nothing credited");
				return;
			}
			Debug.Log("Market: purchase of " + product + " paid");
			StoreEvents.MarketPurchase((PurchasableVirtualItem)item);
			VirtualCurrencyPack pack = item as VirtualCurrencyPack;
			if (pack != null) GiveItem(pack.CurrencyItemId, pack.CurrencyAmount);
			else GiveItem(itemId, 1);
		}
	}
}
