/*
 * Connects the Soomla store to the game. When the store finishes initializing, the coin balance is
 * reconciled with the saved game data. Each owned good then unlocks the entry in
 * GameController.AvailableArmors whose CharacterList ID matches it. BuyArmor starts a purchase and
 * remembers its source, and onItemPurchased later unlocks the armor, opens a window and reports
 * that source to GameAnalytics. OnMarketPurchase is a separate static helper that records the
 * real-money price as a business event.
 */
using System;
using System.Collections.Generic;
using GameAnalyticsSDK;
using Soomla.Store;
using Soomla.Store.Example;
using UnityEngine;

public class InAppManager : MonoBehaviour
{
    public GameController GameController;
    public UIController UiController;
    /// <summary>
    /// Null until the store has initialized, so calling ResetPurchases before then throws.
    /// </summary>
    public static List<VirtualGood> VirtualGoods = null;
    /// <summary>
    /// Set by BuyArmor and read by onItemPurchased. A purchase not started through BuyArmor reports
    /// whatever source was set last.
    /// </summary>
    private string _inAppSource;

    // Use this for initialization
    private void Start()
    {
        // The initialization handlers are attached before Initialize is called, so they are in
        // place whenever the store reports.
        StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;
        StoreEvents.OnRestoreTransactionsFinished += onSoomlaTransactionsRestored;
        SoomlaStore.Initialize(new StoreAssets());
        StoreEvents.OnItemPurchased += onItemPurchased;
    }

    public void onItemPurchased(PurchasableVirtualItem pvi,string str)
    {
        StoreInventory.GiveItem(pvi.ItemId,1);
        for (int i = 0; i <= GameController.CharacterList.Length - 1; i++)
        {
            
            // Every CharacterList entry with a matching ID is unlocked. Duplicate IDs would unlock
            // each of those indexes and open one window per match.
            if (pvi.ItemId == GameController.CharacterList[i].Id)
            {
                GameController.AvailableArmors[i] = true;
                // The second CharacterList entry gets its own window instead of the indexed
                // purchase window.
                if (pvi.ItemId == GameController.CharacterList[1].Id)
                {
                   UiController.ShowPiggyPurchaseWindow();
                }
                else
                {
                   UiController.ShowPurchaseWindow(i);
                }
                GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Armor", 1, _inAppSource, pvi.ItemId);

            }
        }
    }

    public static void OnMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
    {
        var purchaseWithMarket = pvi.PurchaseType as PurchaseWithMarket;
        if (purchaseWithMarket != null)
        {
            var marketItem = purchaseWithMarket.MarketItem;
            // The price is sent in hundredths and truncated, so 2.99 becomes 299.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                GameAnalytics.NewBusinessEvent(
                    marketItem.MarketCurrencyCode,
                    (int) (marketItem.Price * 100),
                    "Armor",
                    pvi.ItemId,
                    "cart");
            }
            else
            {
                string originalJson;
                string signature;
                // Outside iPhone, an event is sent only on Android, and only when the store passed
                // both originalJson and signature in extra. Other platforms record nothing.
                if (Application.platform == RuntimePlatform.Android &&
                    extra.TryGetValue("originalJson", out originalJson) &&
                    extra.TryGetValue("signature", out signature))
                {
                    GameAnalytics.NewBusinessEvent(
                        marketItem.MarketCurrencyCode,
                        (int) (marketItem.Price * 100),
                        "Armor",
                        pvi.ItemId,
                        "cart");
                }
            }
        }
    }

    public void onSoomlaStoreInitialized()
    {
        // Coins the newer screens saved since the store was last raised to match are given to it first, so none are lost.
        var savedCoins = Assets.Scripts.Services.GameData.Resources.Coins.Value;
        // Example: saved 120 and store 100 gives the store 20 more, so both hold 120. If the saved
        // value is lower, the store's figure wins and overwrites the saved one below.
        if (savedCoins > StoreInventory.GetItemBalance(StoreAssets.COINS_ITEM_ID))
        {
            StoreInventory.GiveItem(StoreAssets.COINS_ITEM_ID, savedCoins - StoreInventory.GetItemBalance(StoreAssets.COINS_ITEM_ID));
        }
        GameController.Coins = StoreInventory.GetItemBalance(StoreAssets.COINS_ITEM_ID);
        Assets.Scripts.Services.GameData.Resources.Coins.Value = GameController.Coins;
        VirtualGoods = StoreInfo.Goods;
        // After this, the first CharacterList entry is always owned.
        if (StoreInventory.GetItemBalance(GameController.CharacterList[0].Id) == 0)
        {
            StoreInventory.GiveItem(GameController.CharacterList[0].Id, 1);
        }
        foreach (var vg in VirtualGoods)
        {
            var balance = StoreInventory.GetItemBalance(vg.ItemId);

            if (balance > 0)
            {
                for (int i = 0; i <= GameController.CharacterList.Length - 1; i++)
                {
                    if (vg.ItemId == GameController.CharacterList[i].Id)
                    {
                        GameController.AvailableArmors[i] = true;
                        // When more than one good is reported equipped, the one reached last sets
                        // CurCharIndex.
                        if (StoreInventory.IsVirtualGoodEquipped(vg.ItemId))
                        {
                            GameController.CurCharIndex = i;
                        }
                    }
                }
                
            }
        }
        
    }

    public void BuyArmor(string id,string source)
    {

        _inAppSource = source;
        
        // Store errors are printed and swallowed, so the caller gets no sign that the purchase did
        // not start.
        try
        {
            StoreInventory.BuyItem(id);
        }
        catch (Exception e)
        {
            print("SOOMLA/UNITY " + e.Message);
        }
    }

    public void ResetPurchases()
    {
        foreach (var vg in VirtualGoods)
        {
            StoreInventory.TakeItem(vg.ItemId, 1);
        }
        
    }

    public void onSoomlaTransactionsRestored(bool passed)
    {
    }
}
