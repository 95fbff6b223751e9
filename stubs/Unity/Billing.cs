// Stand-in for the in-app billing service (Soomla.Store). Nothing can be bought here: BuyItem answers
// unpaid and every balance is 0, unless a test's own call gives one (StoreInventory.GiveItem). Like
// the store's own records, balances outlive a restart of the game.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store
{
    public interface IStoreAssets
    {
        int GetVersion();
        VirtualCurrency[] GetCurrencies();
        VirtualGood[] GetGoods();
        VirtualCurrencyPack[] GetCurrencyPacks();
        VirtualCategory[] GetCategories();
    }

    public abstract class PurchaseType { }

    public class PurchaseWithMarket : PurchaseType
    {
        public string productId;
        public double price;

        public PurchaseWithMarket(string productId, double price) { this.productId = productId; this.price = price; }
    }

    public class MarketItem { }

    public abstract class VirtualItem
    {
        public string Name, Description, ItemId;

        protected VirtualItem(string name, string description, string itemId) { Name = name; Description = description; ItemId = itemId; }
    }

    public abstract class PurchasableVirtualItem : VirtualItem
    {
        public PurchaseType PurchaseType;

        protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId) { PurchaseType = purchaseType; }

        /// <summary>Lowers the item's balance.</summary>
        public int Take(int amount) { return StoreInventory.GiveItem(ItemId, -amount); }
    }

    public class VirtualCurrency : VirtualItem
    {
        public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) { }
    }

    public class VirtualCurrencyPack : PurchasableVirtualItem
    {
        /// <summary>
        /// currencyAmount and currencyItemId are dropped in this stub, whereas Soomla's pack keeps
        /// both and gives that amount of that currency whenever the pack is acquired.
        /// </summary>
        public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType) { }
    }

    public abstract class VirtualGood : PurchasableVirtualItem
    {
        protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType) { }
    }

    public class LifetimeVG : VirtualGood
    {
        public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType) { }
    }

    public class VirtualCategory
    {
        public string Name;
        public List<string> GoodItemIds;

        public VirtualCategory(string name, List<string> goodItemIds) { Name = name; GoodItemIds = goodItemIds; }
    }

    public static class StoreEvents
    {
        public static event Action OnSoomlaStoreInitialized;
        public static event Action OnMarketItemsRefreshStarted;
        public static event Action<List<MarketItem>> OnMarketItemsRefreshFinished;
        public static event Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
        public static event Action<PurchasableVirtualItem> OnMarketRefund;

        internal static void Reset()
        {
            OnSoomlaStoreInitialized = null;
            OnMarketItemsRefreshStarted = null;
            OnMarketItemsRefreshFinished = null;
            OnMarketPurchase = null;
            OnMarketRefund = null;
        }

        internal static void Initialized() { if (OnSoomlaStoreInitialized != null) OnSoomlaStoreInitialized(); }

        /// <summary>For a test's own call: the market reports that the item was refunded.</summary>
        public static void MarketRefund(PurchasableVirtualItem item) { if (OnMarketRefund != null) OnMarketRefund(item); }
    }

    public static class SoomlaStore
    {
        public static bool Initialize(IStoreAssets storeAssets)
        {
            StoreEvents.Initialized();
            return true;
        }

        /// <summary>
        /// Empty in this stub; in Soomla this starts the platform's in-app billing service in the
        /// background so that purchases can go ahead.
        /// </summary>
        public static void StartIabServiceInBg() { }
    }

    public static class StoreInventory
    {
        static readonly Dictionary<string, int> balances = new Dictionary<string, int>();

        public static int GetItemBalance(string itemId)
        {
            int balance;
            return balances.TryGetValue(itemId, out balance) ? balance : 0;
        }

        /// <summary>Unpaid: the purchase flow ends without a purchase.</summary>
        public static void BuyItem(string itemId) { Engine.Events.Add("Billing: " + itemId + " was not paid for"); }

        /// <summary>For a test's own call only; nothing in the game or the host calls it.</summary>
        public static int GiveItem(string itemId, int amount)
        {
            return balances[itemId] = Math.Max(0, GetItemBalance(itemId) + amount);
        }
    }
}
