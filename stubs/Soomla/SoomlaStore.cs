// Stand-in for the Soomla store SDK: a local store whose items come from the game's IStoreAssets and whose balances live in PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Soomla.Store
{
    public static class StoreEvents
    {
        public static Action OnSoomlaStoreInitialized = delegate { };
        public static Action<bool> OnRestoreTransactionsFinished = delegate { };
        public static Action<PurchasableVirtualItem, string> OnItemPurchased = delegate { };
    }

    public static class SoomlaStore
    {
        // Billing answers unpaid unless a test sets this.
        public static bool PaymentsSucceed;

        public static void Initialize(IStoreAssets storeAssets)
        {
            StoreInfo.SetStoreAssets(storeAssets);
            Debug.Log("SoomlaStore initialized with " + StoreInfo.Goods.Count + " goods");
            StoreEvents.OnSoomlaStoreInitialized();
        }

        public static void RestoreTransactions()
        {
            Debug.Log("SoomlaStore: no transactions to restore");
            StoreEvents.OnRestoreTransactionsFinished(true);
        }
    }

    public static class StoreInfo
    {
        private static readonly Dictionary<string, VirtualItem> _items = new Dictionary<string, VirtualItem>();
        private static VirtualCategory[] _categories = new VirtualCategory[0];

        public static List<VirtualGood> Goods { get; private set; } = new List<VirtualGood>();

        public static VirtualItem GetItemByItemId(string itemId)
        {
            VirtualItem item;
            if (!_items.TryGetValue(itemId, out item))
                throw new KeyNotFoundException("No virtual item with id " + itemId);
            return item;
        }

        internal static void SetStoreAssets(IStoreAssets storeAssets)
        {
            _items.Clear();
            foreach (var item in storeAssets.GetCurrencies().Cast<VirtualItem>()
                .Concat(storeAssets.GetCurrencyPacks())
                .Concat(storeAssets.GetGoods()))
                _items[item.ItemId] = item;
            Goods = storeAssets.GetGoods().ToList();
            _categories = storeAssets.GetCategories();
        }

        internal static IEnumerable<string> GetCategoryMates(string goodItemId)
        {
            return _categories.Where(c => c.GoodItemIds.Contains(goodItemId)).SelectMany(c => c.GoodItemIds);
        }
    }

    public static class StoreInventory
    {
        private const string BalanceKey = "soomla.balance.";
        private const string EquippedKey = "soomla.equipped.";

        public static void BuyItem(string itemId)
        {
            var item = (PurchasableVirtualItem)StoreInfo.GetItemByItemId(itemId);
            item.PurchaseType.Buy(item);
        }

        public static int GetItemBalance(string itemId)
        {
            return PlayerPrefs.GetInt(BalanceKey + itemId);
        }

        public static void GiveItem(string itemId, int amount)
        {
            PlayerPrefs.SetInt(BalanceKey + itemId, GetItemBalance(itemId) + amount);
            PlayerPrefs.Save();
        }

        public static void TakeItem(string itemId, int amount)
        {
            var balance = Math.Max(0, GetItemBalance(itemId) - amount);
            PlayerPrefs.SetInt(BalanceKey + itemId, balance);
            if (balance == 0)
                PlayerPrefs.DeleteKey(EquippedKey + itemId);
            PlayerPrefs.Save();
        }

        public static void EquipVirtualGood(string goodItemId)
        {
            foreach (var mate in StoreInfo.GetCategoryMates(goodItemId))
                PlayerPrefs.DeleteKey(EquippedKey + mate);
            PlayerPrefs.SetInt(EquippedKey + goodItemId, 1);
            PlayerPrefs.Save();
        }

        public static bool IsVirtualGoodEquipped(string goodItemId)
        {
            return PlayerPrefs.GetInt(EquippedKey + goodItemId) == 1;
        }
    }
}
