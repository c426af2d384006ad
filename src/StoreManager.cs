/*
 * Starts the Soomla store with the NanometalsPacks catalogue and wraps inventory calls for buying
 * packs, removing ads, and reading, giving or taking nanometals. Awake publishes the instance in
 * AppState.storeManager, which is how other scripts such as StoreManagerProxy reach it. The static
 * isInitialized flag is set by the store's initialized event, and it stops later instances from
 * subscribing to events or initializing again.
 */
using System.Collections.Generic;
using Assets.Source.Scripts.StoreTools;
using UnityEngine;
using Soomla.Store;

public class StoreManager : MonoBehaviour
{
    /// <summary>
    /// Static, so it outlives this instance; only OnInitialized sets it to true.
    /// </summary>
    public static bool isInitialized { get; private set; }

    private void Awake()
    {
        AppState.storeManager = this;
    }

    // Use this for initialization
    void Start()
    {
        // The flag turns true only when the initialized event arrives, so a second Start that runs
        // before that event still passes this check.
        if (!isInitialized)
        {
            StoreEvents.OnSoomlaStoreInitialized += OnInitialized;
            StoreEvents.OnCurrencyBalanceChanged += OnBalanceChanged;
            StoreEvents.OnMarketPurchase += OnMarketPurchased;

        // The handlers are attached before Initialize so that the initialized event cannot be
        // missed.
        SoomlaStore.Initialize(new NanometalsPacks());
        }
    }

    public void OnBalanceChanged(VirtualCurrency virtualCurrency, int balance, int amountAdded)
    {

    }

    public void OnMarketPurchased(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
    {
    }

    public void OnInitialized()
    {

        isInitialized = true;
        // Assigned again so AppState points to the instance whose initialization finished.
        AppState.storeManager = this;
    }

    /// <summary>
    /// Each buy method starts a market purchase by the item's id; the store credits the currency
    /// when the purchase completes, not here.
    /// </summary>
    public void buy_5nm()
    {
        StoreInventory.BuyItem(NanometalsPacks.FIVENM_PACK.ItemId);
    }

    public void buy_15nm()
    {
        StoreInventory.BuyItem(NanometalsPacks.FIFTEENNM_PACK.ItemId);
    }

    public void buy_60nm()
    {
        StoreInventory.BuyItem(NanometalsPacks.SIXTYNM_PACK.ItemId);
    }
    public void buy_150nm()
    {
        StoreInventory.BuyItem(NanometalsPacks.ONEHUNDRED50NM_PACK.ItemId);
    }
    public void buy_100nm()
    {
        StoreInventory.BuyItem(NanometalsPacks.ONEHUNDREDNM_PACK.ItemId);
    }
    public void buy_200nm()
    {
        StoreInventory.BuyItem(NanometalsPacks.TWOHUNDREDNM_PACK.ItemId);
    }
    public void buy_300nm()
    {
        StoreInventory.BuyItem(NanometalsPacks.TREEHUNDREDNM_PACK.ItemId);
    }
    public void noAds()
    {
        StoreInventory.BuyItem(NanometalsPacks.NO_ADS_GOOD.ItemId);
    }

    /// <summary>
    /// Looked up by the currency item id, not by a pack id.
    /// </summary>
    public int getNanometalBalance()
    {
        return StoreInventory.GetItemBalance(NanometalsPacks.NANOMETALS_CURRENCY_ITEM_ID);
    }

    public int getNoAds()
    {
        return StoreInventory.GetItemBalance(NanometalsPacks.NO_ADS_GOOD.ItemId);
    }

    /// <summary>
    /// Changes the balance directly, with no market purchase.
    /// </summary>
    public void giveNanometals(int value)
    {
        StoreInventory.GiveItem(NanometalsPacks.NANOMETALS_CURRENCY_ITEM_ID, value);
    }

    public void takeNanometals(int value)
    {
        StoreInventory.TakeItem(NanometalsPacks.NANOMETALS_CURRENCY_ITEM_ID, value);
    }
}
