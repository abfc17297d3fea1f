// Stand-in for the Soomla store SDK: how an item is paid for; market items go to a local billing that answers unpaid.
using System.Globalization;
using UnityEngine;

namespace Soomla.Store
{
    public abstract class PurchaseType
    {
        internal abstract void Buy(PurchasableVirtualItem item);
    }

    public class MarketItem
    {
        public string ProductId { get; private set; }
        public double Price { get; private set; }
        public string MarketCurrencyCode { get; private set; }
        public string MarketPriceAndCurrency { get; private set; }

        public MarketItem(string productId, double price)
        {
            ProductId = productId;
            Price = price;
            MarketCurrencyCode = "USD";
            MarketPriceAndCurrency = "$" + price.ToString("0.00", CultureInfo.InvariantCulture);
        }
    }

    public class PurchaseWithMarket : PurchaseType
    {
        public MarketItem MarketItem { get; private set; }

        public PurchaseWithMarket(string productId, double price)
        {
            MarketItem = new MarketItem(productId, price);
        }

        internal override void Buy(PurchasableVirtualItem item)
        {
            if (!SoomlaStore.PaymentsSucceed)
            {
                Debug.Log("Billing: " + MarketItem.ProductId + " (" + MarketItem.MarketPriceAndCurrency + ") was not paid");
                return;
            }
            Debug.Log("Billing: " + MarketItem.ProductId + " (" + MarketItem.MarketPriceAndCurrency + ") was paid");
            StoreInventory.GiveItem(item.ItemId, 1);
            StoreEvents.OnItemPurchased(item, "");
        }
    }
}
