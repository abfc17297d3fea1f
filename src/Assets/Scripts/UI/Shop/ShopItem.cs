/*
 * A clickable shop tile for one ShopItemDescription, showing its amount, icon and price. Crowns
 * items are store products: the price comes from the store's localized string, a click starts a
 * store purchase, and the reward effect plays when Purchaser reports success for the matching
 * product id. Other items cost crowns: a click opens the confirmation dialog, and on confirm the
 * price is deducted or a not-enough-crowns screen appears.
 */
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Effects;
using Assets.Scripts.Shop;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using Resources = Assets.Scripts.Services.GameData.Resources;

namespace Assets.Scripts.UI.Shop
{
    public sealed class ShopItem : ButtonComponent
    {
        [SerializeField] private TextMeshProUGUI _titleResourceCount;
        [SerializeField] private Image _productIcon;
        [SerializeField] private TextMeshProUGUI _price;
        [SerializeField] private GameObject _priceIcon;

        private ShopItemDescription _description;
        private BuyItemConfirmationDialog _confirmationDialog;

        private void OnEnable()
        {
            // The click handler is attached only if Initialize supplied a dialog before this
            // OnEnable ran. The copy shown inside BuyItemConfirmationDialog gets none, so clicking
            // it cannot start another purchase.
            if (_confirmationDialog != null)
            {
                Click += OnClick;
            }

            // Attached unconditionally: every enabled tile hears each purchase and filters by
            // product id in the handler.
            Purchaser.PurchaseSucceeded += PurchaserOnProductPurchased;
        }

        private void OnDisable()
        {
            // Removing a handler that was never added leaves the event unchanged, so no check is
            // needed here.
            Click -= OnClick;
            Purchaser.PurchaseSucceeded -= PurchaserOnProductPurchased;
        }

        public void Initialize(ShopItemDescription description,
            BuyItemConfirmationDialog confirmationDialog = null)
        {
            _description = description;
            _titleResourceCount.text = _description.ResourceCount.ToString();
            _productIcon.sprite = description.ProductImage;
            _productIcon.GetComponent<RectTransform>().sizeDelta = description.ProductImageSize;
            if (description.ResourceType == ResourceType.Crowns)
            {
                // Without an initialized store the price shows the placeholder. ShopController
                // rebuilds all tiles once Purchaser reports initialization, which replaces it with
                // the localized store price.
                _price.text = Purchaser.Instance.IsInitialized()
                    ? Purchaser.StoreController.products.WithID(description.ProductId).metadata.localizedPriceString
                    : "$0";
                _priceIcon.SetActive(false);
            }
            else
            {
                _price.text = _description.Price.ToString();
                _priceIcon.SetActive(true);
            }

            _confirmationDialog = confirmationDialog;
        }

        private void PurchaserOnProductPurchased(Product product)
        {
            // Ordinal comparison, so the ids must match exactly, including case.
            if (string.Equals(product.definition.id, _description.ProductId, StringComparison.Ordinal))
            {
                StartEffect();
            }
        }

        private void StartEffect()
        {
            // One effect element per 12.5 resources, rounded up. For example, 100 gives 8 elements
            // and 30 gives 2.4, which rounds to 3; any positive count yields at least one.
            var elementsCount = Mathf.CeilToInt(_description.ResourceCount * 0.08f);
            ResourcesSpawner.SpawnResourceElements(_description.ResourceType, _description.ResourceCount,
                elementsCount, GetComponent<RectTransform>());
        }

        private void OnClick(ButtonComponent buttonComponent)
        {
            UiAudioManager.UiAudioInstance.PlayButtonClick();
            if (_description.ResourceType == ResourceType.Crowns)
            {
                Purchaser.Instance.BuyProductId(_description.ProductId, "shop");
            }
            else
            {
                _confirmationDialog.SetDescription(_description);
                _confirmationDialog.Display(result =>
                {
                    if (result)
                    {
                        // An equal balance passes. For example, price 50 with 50 crowns deducts to
                        // 0, while 49 crowns shows the not-enough-crowns screen and nothing is
                        // spent.
                        if (Resources.Crowns < _description.Price)
                        {
                            MonoSingleton<NotEnoughCrownsScreen>.Instance.Appear(ResourceType.Crowns);
                        }
                        else
                        {
                            Resources.Crowns.Value -= _description.Price;
                            // Crown-priced items get no Purchaser event, so the effect is started
                            // directly after the deduction.
                            StartEffect();
                        }
                    }
                });
            }
        }
    }
}
