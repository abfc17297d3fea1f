// Stand-in for the Soomla store SDK: the virtual items a game's IStoreAssets declares.
using System.Collections.Generic;

namespace Soomla.Store
{
    public abstract class VirtualItem
    {
        public string Name { get; private set; }
        public string Description { get; private set; }
        public string ItemId { get; private set; }

        protected VirtualItem(string name, string description, string itemId)
        {
            Name = name;
            Description = description;
            ItemId = itemId;
        }
    }

    public abstract class PurchasableVirtualItem : VirtualItem
    {
        public PurchaseType PurchaseType { get; private set; }

        protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId)
        {
            PurchaseType = purchaseType;
        }
    }

    public abstract class VirtualGood : PurchasableVirtualItem
    {
        protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }
    }

    public class EquippableVG : VirtualGood
    {
        public enum EquippingModel
        {
            CATEGORY
        }

        public EquippingModel Equipping { get; private set; }

        public EquippableVG(EquippingModel equippingModel, string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
            Equipping = equippingModel;
        }
    }

    public class VirtualCurrency : VirtualItem
    {
        public VirtualCurrency(string name, string description, string itemId)
            : base(name, description, itemId)
        {
        }
    }

    public class VirtualCurrencyPack : PurchasableVirtualItem
    {
        public VirtualCurrencyPack(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }
    }

    public class VirtualCategory
    {
        public string Name { get; private set; }
        public List<string> GoodItemIds { get; private set; }

        public VirtualCategory(string name, List<string> goodItemIds)
        {
            Name = name;
            GoodItemIds = goodItemIds;
        }
    }

    public interface IStoreAssets
    {
        int GetVersion();
        VirtualCurrency[] GetCurrencies();
        VirtualGood[] GetGoods();
        VirtualCurrencyPack[] GetCurrencyPacks();
        VirtualCategory[] GetCategories();
    }
}
