/*
 * A confirmation dialog that displays a copy of the item being bought as its own ShopItem.
 * Clicking that item closes the dialog and passes true to the Callback inherited from
 * DialogWindow. ShopItem calls SetDescription before Display to fill it in.
 */
using Assets.Scripts.Extentions;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Windows;
using Assets.Scripts.Shop;
using UnityEngine;

namespace Assets.Scripts.UI.Shop
{
    public class BuyItemConfirmationDialog : DialogWindow
    {
        [SerializeField] private ShopItem _shopItem;

        private void Awake()
        {
            _shopItem.Click += ShopItemOnClick;
        }

        private void OnDestroy()
        {
            _shopItem.Click -= ShopItemOnClick;
        }

        private void ShopItemOnClick(ButtonComponent buttonComponent)
        {
            gameObject.SetActive(false);
            Callback.SafeInvoke(true);
        }

        public void SetDescription(ShopItemDescription description)
        {
            // Initialized without a confirmation dialog, so the inner item's own purchase click
            // handler is not attached and only this dialog's handler reacts.
            _shopItem.Initialize(description);
        }
    }
}
