/*
 * Defines the store catalogue that Soomla is initialized with. It holds one virtual currency,
 * several currency packs bought with real money through the market, and a lifetime no-ads good.
 * The static fields are built once, when the class is first used, and the IStoreAssets methods
 * return arrays that point to those same instances. Each pack refers to the currency by
 * NANOMETALS_CURRENCY_ITEM_ID and to a market product by one of the product id constants, so those
 * ids must match the products set up in the platform store.
 */
using Soomla.Store;
using Assets.Source.Scripts.StoreTools;

namespace Assets.Source.Scripts.StoreTools
{
    public class NanometalsPacks : IStoreAssets
    {
        /// <summary>
        /// Item id of the currency, which every pack also uses to say which currency it credits, so
        /// changing it here changes both sides together.
        /// </summary>
        public const string NANOMETALS_CURRENCY_ITEM_ID = "currency_nanometals";

        /// <summary>
        /// Market product ids that PurchaseWithMarket below sends to the platform store when a
        /// purchase starts.
        /// </summary>
        public const string FIVE_PACK_PRODUCT_ID = "nanometals_5";
        public const string FIFTEEN_PACK_PRODUCT_ID = "nanometals_15";
        public const string SIXTY_PACK_PRODUCT_ID = "nanometals_60";
        public const string ONEHUNDRED50_PACK_PRODUCT_ID = "nanometals_150";
        public const string ONEHUNDRED_PACK_PRODUCT_ID = "nanometals_100";
        public const string TWOHUNDRED_PACK_PRODUCT_ID = "nanometals_200";
        public const string TREEHUNDRED_PACK_PRODUCT_ID = "nanometals_300";


        public const string NO_ADS_ID = "noadsetd";

        /// <summary>
        /// Currency with an empty description; StoreInventory keeps nanometal balances under its
        /// item id.
        /// </summary>
        public static VirtualCurrency NANOMETAL_CURRENCY = new VirtualCurrency(
            "Nanometals",
            string.Empty,
            NANOMETALS_CURRENCY_ITEM_ID
        );

        /// <summary>
        /// Arguments in order are name, description, pack item id, amount credited, currency item
        /// id, and the market purchase with product id and price. For example, buying product
        /// nanometals_5 for 0.99 credits 5 units to currency_nanometals.
        /// </summary>
        public static VirtualCurrencyPack FIVENM_PACK = new VirtualCurrencyPack(
            "5 Nanometals",
            "Five nanometal",
            "NM_5_PACK",
            5,
            NANOMETALS_CURRENCY_ITEM_ID,
            new PurchaseWithMarket(FIVE_PACK_PRODUCT_ID, 0.99)
        );

        public static VirtualCurrencyPack FIFTEENNM_PACK = new VirtualCurrencyPack(
            "15 Nanometals",
            "Fifteen nanometals",
            "NM_15_PACK",
            15,
            NANOMETALS_CURRENCY_ITEM_ID,
            new PurchaseWithMarket(FIFTEEN_PACK_PRODUCT_ID, 1.99)
        );

        public static VirtualCurrencyPack SIXTYNM_PACK = new VirtualCurrencyPack(
            "60 Nanometal",
            "Sixty nanometals",
            "NM_60_PACK",
            60,
            NANOMETALS_CURRENCY_ITEM_ID,
            new PurchaseWithMarket(SIXTY_PACK_PRODUCT_ID, 4.99)
        );

        public static VirtualCurrencyPack ONEHUNDRED50NM_PACK = new VirtualCurrencyPack(
           "150 Nunometal",
           "One hundred & 50 nanometals",
           "NM_150_PACK",
           150,
           NANOMETALS_CURRENCY_ITEM_ID,
           new PurchaseWithMarket(ONEHUNDRED50_PACK_PRODUCT_ID, 9.99)
       );
        public static VirtualCurrencyPack ONEHUNDREDNM_PACK = new VirtualCurrencyPack(
           "100 Nunometal",
           "One hundred nanometals",
           "NM_100_PACK",
           100,
           NANOMETALS_CURRENCY_ITEM_ID,
           new PurchaseWithMarket(ONEHUNDRED_PACK_PRODUCT_ID, 9.99)
       );

        public static VirtualCurrencyPack TWOHUNDREDNM_PACK = new VirtualCurrencyPack(
          "200 Nunometal",
          "Two hundred nanometals",
          "NM_200_PACK",
          200,
          NANOMETALS_CURRENCY_ITEM_ID,
          new PurchaseWithMarket(TWOHUNDRED_PACK_PRODUCT_ID, 9.99)
        );

        public static VirtualCurrencyPack TREEHUNDREDNM_PACK = new VirtualCurrencyPack(
          "300 Nunometal",
          "Tree hundred nanometals",
          "NM_300_PACK",
          300,
          NANOMETALS_CURRENCY_ITEM_ID,
          new PurchaseWithMarket(TREEHUNDRED_PACK_PRODUCT_ID, 9.99)
        );

        /// <summary>
        /// A lifetime good is bought once and kept; StoreManager.getNoAds reads its balance.
        /// </summary>
        public static VirtualGood NO_ADS_GOOD = new LifetimeVG(
          "No Ads",
          "No more Ads.",
          "NO_ADS",
          new PurchaseWithMarket(NO_ADS_ID, 1.00)
      );

        /// <summary>
        /// Soomla compares this number with the one it stored earlier to tell when the catalogue
        /// metadata has changed.
        /// </summary>
        public int GetVersion()
        {
            return 0;
        }

        public VirtualCurrency[] GetCurrencies()
        {
            return new VirtualCurrency[] { NANOMETAL_CURRENCY };
        }

        public VirtualGood[] GetGoods()
        {
            return new VirtualGood[] { NO_ADS_GOOD };
        }

        /// <summary>
        /// Only the 100, 200 and 300 packs are returned, so these are the packs registered when the
        /// store is initialized with this object.
        /// </summary>
        public VirtualCurrencyPack[] GetCurrencyPacks()
        {
            return new VirtualCurrencyPack[]
            { 
                ONEHUNDREDNM_PACK,
                TWOHUNDREDNM_PACK,
                TREEHUNDREDNM_PACK
            };
        }

        /// <summary>
        /// Returns an empty array, not null, since there are no categories.
        /// </summary>
        public VirtualCategory[] GetCategories()
        {
            return new VirtualCategory[] { };
        }
    }
}
