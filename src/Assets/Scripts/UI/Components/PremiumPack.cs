/*
 * Shop offer button for one store product. The controller passes in a description through
 * SetDescription, which fills in resource counts, discount, helmet sprite, expiry timer and, if
 * the purchaser is ready, the localized price. Otherwise the price is filled in once the purchaser
 * reports a successful initialization. A click asks the purchaser to buy the product, and a
 * purchase-success event for that id runs ApplyPack. ApplyPack spawns the rewards with staggered
 * delays, grants the helmet, clears the current pack and raises PackApplied. Update counts down
 * the expiry time and hides the pack when it runs out.
 */
using System;
using System.Globalization;
using System.Linq;
using Assets.Scripts.Extentions;
using Assets.Scripts.PremiumPacks;
using Assets.Scripts.Services;
using Assets.Scripts.UI.Effects;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
    public class PremiumPack : ButtonComponent
    {
        /// <summary>
        /// Product id used for buying and for matching purchase events; it is set in the inspector,
        /// apart from the description's ProductId.
        /// </summary>
        [SerializeField] private string _productId;
        [SerializeField] private TextMeshProUGUI _title;
        [SerializeField] private TextMeshProUGUI _coinsCount;
        [SerializeField] private RectTransform _coinsSpawnRect;
        [SerializeField] private TextMeshProUGUI _starsCount;
        [SerializeField] private RectTransform _starsSpawnRect;
        [SerializeField] private TextMeshProUGUI _crownsCount;
        [SerializeField] private RectTransform _crownsSpawnRect;
        [SerializeField] private Image _helmetImage;
        [SerializeField] private TextMeshProUGUI _discountRate;
        [SerializeField] private TextMeshProUGUI _timerLabel;
        [SerializeField] private TextMeshProUGUI _price;
        /// <summary>
        /// Format string that receives hours, minutes and seconds for the timer label.
        /// </summary>
        [SerializeField] private string _format;
        /// <summary>
        /// Seconds between successive resource spawns in ApplyPack.
        /// </summary>
        [SerializeField] private float _resourceSpawnInterval;
        [SerializeField] private float _dissapearanceOffset;
        
        private PremiumPackDescription _description;
        /// <summary>
        /// Null when the pack has no stored expiration, so Update leaves the timer alone.
        /// </summary>
        private DateTime? _expirationTime;

        /// <summary>
        /// Raised at the end of ApplyPack, once the reward spawns have been scheduled.
        /// </summary>
        public event Action<PremiumPack> PackApplied;
        
        public string ProductId
        {
            get { return _productId; }
        }

        protected PremiumPackDescription Description
        {
            get { return _description; }
        }

        protected override void Awake()
        {
            base.Awake();
            Click += OnClick;
            // Subscribed in Awake rather than OnEnable, so an initialization result is caught even
            // while the pack is inactive.
            Purchaser.Initialized += OnPurchaserInitialized;
        }
        
        private void OnEnable()
        {
            // Purchase events are handled only while the pack is enabled.
            Purchaser.PurchaseSucceeded += OnPurchaseSucceeded;

            if (GameData.PremiumPacks.HasExpirationTime(_description.ProductId))
            {
                _expirationTime = GameData.PremiumPacks.GetExpirationTime(_description.ProductId);

                // Calling Update directly fills the timer label at once instead of on the next
                // frame.
                Update();
            }
        }

        private void Update()
        {
            if (_expirationTime.HasValue)
            {
                var timeSpan = _expirationTime.Value - UnbiasedTime.Instance.Now();

                // Example: 1 day, 3 hours and 20 minutes left has Days 1, so the hour value is
                // floor(27.33) = 27; under one day the Hours component is used as is.
                _timerLabel.text = string.Format(_format,
                    timeSpan.Days > 0 ? Mathf.FloorToInt((float) timeSpan.TotalHours) : timeSpan.Hours,
                    timeSpan.Minutes, timeSpan.Seconds);

                // When no time is left, the pack hides itself.
                if (timeSpan.TotalSeconds > 0)
                {
                    return;
                }
                
                Hide();
            }
        }

        private void OnDisable()
        {
            Purchaser.PurchaseSucceeded -= OnPurchaseSucceeded;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Click -= OnClick;
            Purchaser.Initialized -= OnPurchaserInitialized;
        }

        private void OnPurchaseSucceeded(Product product)
        {
            // Events for other products or a null product are ignored, so several packs can listen
            // at the same time.
            if (product == null || product.definition.id != ProductId)
            {
                return;
            }

            ApplyPack();
        }

        private void ApplyPack()
        {
            // Start delay for the next spawn. Each handled resource adds _resourceSpawnInterval,
            // and unknown types are skipped without adding to it. Example: with an interval of
            // 0.5, coins, stars and crowns spawn at 0, 0.5 and 1.0 seconds, and the helmet step
            // runs at 1.5.
            float delay = 0f;
            foreach (var rewardInformation in _description.Resources)
            {
                RectTransform spawnRect;
                switch (rewardInformation.ResourceType)
                {
                    case ResourceType.Coins:
                        spawnRect = _coinsSpawnRect;
                        break;
                    case ResourceType.Stars:
                        spawnRect = _starsSpawnRect;
                        break;
                    case ResourceType.Crowns:
                        spawnRect = _crownsSpawnRect;
                        break;
                    default:
                        Debug.LogError("Unexpected resource type: " + rewardInformation.ResourceType);
                        
                        continue;
                }

                // The lambda captures this local and spawnRect, both scoped to the current
                // iteration.
                var reward = rewardInformation;

                MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(delay,
                    () => ResourcesSpawner.SpawnResourceElements(reward.ResourceType, reward.ResourceAmount, reward.ElementCapacity, spawnRect));

                delay += _resourceSpawnInterval;
            }

            if (!string.IsNullOrEmpty(_description.HelmetId))
            {
                // The helmet id is matched to its index in the character list, since GiveArmor
                // takes an index.
                var armorIndex = MonoSingleton<GameController>.Instance.CharacterList.ToList().FindIndex(c => c.Id == _description.HelmetId);
                if (armorIndex != -1)
                {
                    // Hiding the pack and granting the armor are delayed until after every
                    // resource spawn has been scheduled to start.
                    MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(delay, () =>
                    {
                        Hide(true);
                        // The second argument is true only when the game has not started and the
                        // daily quests window is not shown.
                        MonoSingleton<GameController>.Instance.ItemsManager.GiveArmor(armorIndex, !GameController.isGameStarted && !MonoSingleton<GameController>.Instance.UIController.DailyQuestsWindow.IsShown, "PremiumPack");
                    });
                }
            }
            
            
            // Clearing the manager's current pack reaches PremiumPacksController, which subscribes
            // to this value.
            MonoSingleton<PremiumPackManager>.Instance.CurrentPremiumPack.Value = null;
            GameData.PremiumPacks.CurrentPackId = null;
            
            PackApplied.SafeInvoke(this);
        }

        private void OnPurchaserInitialized(bool flag)
        {
            if (flag == true)
            {
                // The handler unsubscribes only after a successful initialization, so after a
                // failed one it keeps waiting.
                Purchaser.Initialized -= OnPurchaserInitialized;
                UpdateStoreData();
            }
        }

        private void UpdateStoreData()
        {
            // Before the purchaser is initialized, no product is looked up and the price label
            // keeps its current text.
            var product = MonoSingleton<Purchaser>.Instance.IsInitialized()
                ? Purchaser.StoreController.products.WithID(_description.ProductId)
                : null;
            
            if (product != null)
            {
                _price.text = product.metadata.localizedPriceString;
            }
        }

        public void SetDescription(PremiumPackDescription description)
        {
            _description = description;

            UpdateStoreData();
            
            foreach (var rewardInformation in description.Resources)
            {
                // The amount is recalculated before it is written to the label; ApplyPack later
                // reads the same objects.
                rewardInformation.RecalculateResourceAmount();
                switch (rewardInformation.ResourceType)
                {
                    case ResourceType.Coins:
                        _coinsCount.text = rewardInformation.ResourceAmount.ToString();
                        break;
                    case ResourceType.Stars:
                        _starsCount.text = rewardInformation.ResourceAmount.ToString();
                        break;
                    case ResourceType.Crowns:
                        _crownsCount.text = rewardInformation.ResourceAmount.ToString();
                        break;
                    // Resource types that have no label are skipped.
                    default:
                        
                        continue;
                }
            }

            // The invariant culture keeps the number's format the same under every device locale.
            _discountRate.text = description.DiscountRate.ToString(CultureInfo.InvariantCulture);

            if (GameData.PremiumPacks.HasExpirationTime(description.ProductId))
            {
                _expirationTime = GameData.PremiumPacks.GetExpirationTime(description.ProductId);

                Update();
            }

            if (!string.IsNullOrEmpty(description.HelmetId))
            {
                var character = GameSettings.CharactersList.FirstOrDefault(c => c.Id == description.HelmetId);

                // A missing helmet is logged and leaves the image unchanged; since this is the
                // last step, nothing else is skipped.
                if (character == null)
                {
                    Debug.LogError("Unable to find helmet with id: " + description.HelmetId);
                    
                    return;
                }

                _helmetImage.sprite = character.PreviewSprite;
                _helmetImage.SetNativeSize();
            }
        }

        private void OnClick(ButtonComponent buttonComponent)
        {
            // Buying uses the inspector id, while the price and expiry lookups use the
            // description's id.
            MonoSingleton<Purchaser>.Instance.BuyProductId(_productId, "shop");
        }
    }
}
