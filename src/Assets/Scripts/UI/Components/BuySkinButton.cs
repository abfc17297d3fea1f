/*
 * Presents one character's skin as a shop button and buys it on click. SetData fills the button
 * from the game controller's character list and hides it for index -1. The star-priced armor gets
 * a fixed price of 300 with a star icon, while other skins show the localized store price once the
 * purchaser is initialized. A click tries the star purchase first; only if that does not apply
 * does it end any test drive and ask the purchaser for the character's product.
 */
using Assets.Scripts.Extentions;
using Assets.Scripts.Localization;
using Assets.Scripts.Services;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
    public class BuySkinButton : ButtonComponent
    {
        [SerializeField]
        private Image _skinIcon;

        [SerializeField]
        private TextMeshProUGUI _skinNameLabel;

        [SerializeField]
        private TextMeshProUGUI _skinPriceLabel;

        [SerializeField]
        private Image _star;

        private int _characterIndex;

        protected override void Awake()
        {
            base.Awake();

            Click += OnClick;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            Click -= OnClick;
        }

        private void OnClick(ButtonComponent buttonComponent)
        {
            // True means the star path handled the click, including showing the not-enough-stars
            // screen, so no store purchase follows.
            if (BuyForStars(_characterIndex)) return;

            if (GameData.Characters.IsTestDriveActive)
            {
                MonoSingleton<GameController>.Instance.StopTestDrive();
            }

            MonoSingleton<Purchaser>.Instance.BuyProductId(
                MonoSingleton<GameController>.Instance.CharacterList[_characterIndex].Id, "Banner");
        }

        /// <summary>
        /// True when the helmet is the star-priced one, whether it was bought or the stars fell
        /// short; the armor window's buy button takes this path too.
        /// </summary>
        public static bool BuyForStars(int characterIndex)
        {
            // Only the star-priced armor takes this path, and only while it is not yet available;
            // once owned, the method returns false.
            if (MonoSingleton<GameController>.Instance.CharacterList[characterIndex].Id == "red_dragon_armor" &&
                !MonoSingleton<GameController>.Instance.AvailableArmors[characterIndex])
            {
                // With 250 stars the shortage screen opens and nothing is spent. With 300 stars
                // the balance drops to 0 and the armor is given.
                if (GameData.Resources.Stars.Value < 300)
                {
                    NotEnoughCrownsScreen.Instance.Appear(ResourceType.Stars);
                    return true;
                }

                if (GameData.Characters.IsTestDriveActive)
                {
                    MonoSingleton<GameController>.Instance.StopTestDrive();
                }

                GameData.Resources.Stars.Value -= 300;
                ItemsManager.Instance.GiveArmor(characterIndex, true, "Shop");
                return true;
            }

            return false;
        }

        public void SetData(int characterIndex)
        {
            if (characterIndex != -1)
            {
                gameObject.SetActive(true);

                // The star is hidden first, so a reused button that last showed the star armor
                // loses the star for other skins.
                if (_star != null)
                {
                    _star.gameObject.SetActive(false);
                }

                // Index 1 keeps the icon and name already shown; only the stored index and the
                // price change.
                if (characterIndex != 1)
                {
                    _skinIcon.sprite = MonoSingleton<GameController>.Instance.CharacterList[characterIndex].PreviewSprite;
                    _skinIcon.SetNativeSize();

                    _skinNameLabel.text = LocalizationText.GetText(
                        MonoSingleton<GameController>.Instance.CharacterList[characterIndex].Name);
                }

                _characterIndex = characterIndex;

                var productId = MonoSingleton<GameController>.Instance.CharacterList[characterIndex].Id;

                if (productId == "red_dragon_armor")
                {
                    _skinPriceLabel.text = "300";
                    _star.gameObject.SetActive(true);
                    return;
                }

                // Before the purchaser is initialized, the price label keeps its previous text.
                if (MonoSingleton<Purchaser>.Instance.IsInitialized())
                {
                    var product = Purchaser.StoreController.products.WithID(productId);
                    if (product == null)
                    {
                        Debug.LogError("Unable to find product with Id: " + productId);
                        return;
                    }
                    _skinPriceLabel.text = product.metadata.localizedPriceString;
                }
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
}
