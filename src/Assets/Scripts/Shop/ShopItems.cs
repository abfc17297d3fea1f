/*
 * Holds the shop's catalog as a list of serialized item descriptions kept in a single resources
 * asset. ShopItemDescription exposes its inspector-set fields through read-only properties, and
 * ShopItems.Data returns the list held by the ShopItems instance.
 */
using System;
using System.Collections.Generic;

using Assets.Scripts.Extentions;

using UnityEngine;

namespace Assets.Scripts.Shop
{
    /// <summary>
    /// Values come only from serialization; there are no setters or constructor logic, so entries
    /// change only by editing the asset.
    /// </summary>
    [Serializable]
    public class ShopItemDescription
    {
#pragma warning disable 649

        [SerializeField]
        private string _productId;
        [SerializeField]
        private ResourceType _resourceType;
        [SerializeField]
        private int _resourceCount;
        [SerializeField]
        private bool _isIAP;
        [SerializeField]
        private int _price;
        [SerializeField]
        private Sprite _productImage;
        [SerializeField]
        private Vector2 _productImageSize;

#pragma warning restore 649


        public string ProductId
        {
            get
            {
                return _productId;
            }
        }

        public ResourceType ResourceType
        {
            get
            {
                return _resourceType;
            }
        }

        public int ResourceCount
        {
            get
            {
                return _resourceCount;
            }
        }

        public bool IsIAP
        {
            get
            {
                return _isIAP;
            }
        }

        public int Price
        {
            get
            {
                return _price;
            }
        }

        public Sprite ProductImage
        {
            get
            {
                return _productImage;
            }
        }

        public Vector2 ProductImageSize
        {
            get
            {
                return _productImageSize;
            }
        }
    }

    public class ShopItems : SingletonResourcesAsset<ShopItems>
    {
#pragma warning disable 649
        [SerializeField]
        private List<ShopItemDescription> _data;
#pragma warning restore 649

        /// <summary>
        /// Static access through Instance; it returns the asset's own list rather than a copy, so
        /// callers see entries in list order.
        /// </summary>
        public static IEnumerable<ShopItemDescription> Data
        {
            get
            {
                return Instance._data;
            }
        }
    }
}
