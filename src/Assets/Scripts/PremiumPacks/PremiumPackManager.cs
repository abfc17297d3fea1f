/*
 * Picks which of three premium packs is on offer. The choice, together with each pack's
 * availability, appearance time and expiration time, is kept in GameData.PremiumPacks so it
 * survives restarts. Packs follow a sequence: the temporary offer comes first, the starter pack
 * appears some hours after that offer ends, and the warrior pack follows the first purchase. Awake
 * restores the saved pack; Update retires the current pack each frame once its helmet is owned or
 * its time has run out, then looks for a new one; and purchase callbacks mark packs as bought.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using Assets.Scripts.UI.LockedChests;
using UnityEngine;

namespace Assets.Scripts.PremiumPacks
{
    public class PremiumPackManager : MonoSingleton<PremiumPackManager>
    {
        [SerializeField] private PremiumPackDescription _tempOffer;
        [SerializeField] private PremiumPackDescription _starterPack;
        [SerializeField] private PremiumPackDescription _warriorPack;

        private readonly Observable<PremiumPackDescription> _currentPremiumPack = new Observable<PremiumPackDescription>();
        private readonly List<PremiumPackDescription> _premiumPackDescriptions = new List<PremiumPackDescription>();

        public Observable<PremiumPackDescription> CurrentPremiumPack
        {
            get { return _currentPremiumPack; }
        }

        public IEnumerable<PremiumPackDescription> PremiumPackDescriptions
        {
            get { return _premiumPackDescriptions; }
        }

        public static PremiumPackDescription TempOffer
        {
            get { return Instance._tempOffer; }
        }

        protected override void Awake()
        {
            base.Awake();
            _premiumPackDescriptions.Add(_tempOffer);
            _premiumPackDescriptions.Add(_starterPack);
            _premiumPackDescriptions.Add(_warriorPack);

            // An empty saved id means no pack is on offer, so the appearance checks run directly.
            // Otherwise the matching pack is restored, and Update immediately retires it if it
            // expired or its helmet was collected in the meantime. A saved id that matches none of
            // the three restores no pack.
            if (string.IsNullOrEmpty(GameData.PremiumPacks.CurrentPackId))
            {
                CheckAppearanceConditions();
            }
            else
            {
                var currentOfferProductId = GameData.PremiumPacks.CurrentPackId;

                if(currentOfferProductId == _tempOffer.ProductId)
                    CurrentPremiumPack.Value = _tempOffer;

                else if (currentOfferProductId == _starterPack.ProductId)
                    CurrentPremiumPack.Value = _starterPack;

                else if (currentOfferProductId == _warriorPack.ProductId)
                    CurrentPremiumPack.Value = _warriorPack;

                Update();
            }

            Purchaser.PurchaseSucceeded += PurchaserOnPurchaseSucceeded;
        }

        /// <summary>
        /// Runs every frame as well as once from Awake. Only the temporary offer and the warrior
        /// pack are checked for retirement here; the starter pack is not.
        /// </summary>
        private void Update()
        {
            if (CurrentPremiumPack.Value == _tempOffer)
            {
                // The temporary offer ends when its helmet is already collected or the unbiased
                // clock passes the saved expiration. Ending it makes the starter pack available
                // OffsetTime hours later; for example, OffsetTime 24 lets it appear one day after.
                if (GameData.Characters.Collected.Contains(_tempOffer.HelmetId) || UnbiasedTime.Instance.Now() >
                    GameData.PremiumPacks.GetExpirationTime(_tempOffer.ProductId))
                {
                    CurrentPremiumPack.Value = null;
                    GameData.PremiumPacks.CurrentPackId = null;
                    GameData.PremiumPacks.SetAvailability(_tempOffer.ProductId, false);

                    GameData.PremiumPacks
                        .SetAppearanceTime(_starterPack.ProductId, UnbiasedTime.Instance.Now().AddHours(_starterPack.OffsetTime));
                    GameData.PremiumPacks.SetAvailability(_starterPack.ProductId, true);
                }
            }
            else if (CurrentPremiumPack.Value == _warriorPack)
            {
                if (GameData.Characters.Collected.Contains(_warriorPack.HelmetId))
                {
                    GameData.PremiumPacks.SetAvailability(_warriorPack.ProductId, false);
                    CurrentPremiumPack.Value = null;
                    GameData.PremiumPacks.CurrentPackId = null;
                }
            }

            // Covers packs just retired above as well as frames where nothing is on offer, so a
            // pack that becomes due is picked up without a restart.
            if(CurrentPremiumPack.Value == null)
                CheckAppearanceConditions();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Purchaser.PurchaseSucceeded -= PurchaserOnPurchaseSucceeded;
        }

        /// <summary>
        /// Gives only the first pack in order that is still available a chance. The chain is
        /// exclusive: while the temporary offer is available, the starter and warrior packs are not
        /// considered, even when its chest condition fails.
        /// </summary>
        private void CheckAppearanceConditions()
        {
            // On the first run there is no availability record yet, so the temporary offer starts
            // out available.
            if (!GameData.PremiumPacks.HasAvailability(_tempOffer.ProductId))
            {
                GameData.PremiumPacks.SetAvailability(_tempOffer.ProductId, true);
            }

            if (GameData.PremiumPacks.IsAvailable(_tempOffer.ProductId))
            {
                var chestsCollected =
                    GameData.LockedChests.GetGatheredLockedChestsCountByRarity(LockedChestRarity.Common)
                    + GameData.LockedChests.GetGatheredLockedChestsCountByRarity(LockedChestRarity.Rare)
                    + GameData.LockedChests.GetGatheredLockedChestsCountByRarity(LockedChestRarity.Epic);

                // Needs at least two gathered locked chests of common, rare and epic rarity
                // combined; one common and one rare qualify. The expiration is stamped when the
                // offer starts, ExpirationTime hours ahead.
                if (chestsCollected > 1)
                {
                    CurrentPremiumPack.Value = _tempOffer;
                    GameData.PremiumPacks.SetExpirationTime(_tempOffer.ProductId,
                        UnbiasedTime.Instance.Now().AddHours(_tempOffer.ExpirationTime));

                    GameData.PremiumPacks.CurrentPackId = _tempOffer.ProductId;
                }
            }
            else if (GameData.PremiumPacks.IsAvailable(_starterPack.ProductId))
            {
                // The starter pack waits for the appearance time that was set when the temporary
                // offer ended.
                if (GameData.PremiumPacks.GetAppearanceTime(_starterPack.ProductId) <= UnbiasedTime.Instance.Now())
                {
                    CurrentPremiumPack.Value = _starterPack;
                    GameData.PremiumPacks.CurrentPackId = _starterPack.ProductId;
                }
            }
            else if (GameData.PremiumPacks.IsAvailable(_warriorPack.ProductId) &&
                     GameData.PremiumPacks.GetAppearanceTime(_warriorPack.ProductId) <= UnbiasedTime.Instance.Now())
            {
                CurrentPremiumPack.Value = _warriorPack;
                GameData.PremiumPacks.CurrentPackId = _warriorPack.ProductId;
            }
        }

        /// <summary>
        /// Handles every successful purchase, not just pack products. Buying the pack currently on
        /// offer marks it unavailable, and any purchase at all marks the starter pack unavailable.
        /// </summary>
        private void PurchaserOnPurchaseSucceeded(UnityEngine.Purchasing.Product product)
        {
            if (CurrentPremiumPack.Value == _tempOffer)
            {
                if (product.definition.id == _tempOffer.ProductId)
                {
                    GameData.PremiumPacks.SetAvailability(_tempOffer.ProductId, false);
                }
            }
            else if (CurrentPremiumPack.Value ==  _starterPack)
            {
                if (product.definition.id == _starterPack.ProductId)
                {
                    GameData.PremiumPacks.SetAvailability(_starterPack.ProductId, false);
                }
            }
            else if (CurrentPremiumPack.Value == _warriorPack)
            {
                if (product.definition.id == _warriorPack.ProductId)
                {
                    GameData.PremiumPacks.SetAvailability(_warriorPack.ProductId, false);
                }
            }

            GameData.PremiumPacks.SetAvailability(_starterPack.ProductId, false);
            // The first purchase makes the warrior pack available and schedules it, unless it was
            // retired since; it stays available only while its helmet is unowned.
            if (!GameData.PremiumPacks.HasAvailability(_warriorPack.ProductId) ||
                     GameData.PremiumPacks.IsAvailable(_warriorPack.ProductId))
            {
                GameData.PremiumPacks.SetAvailability(_warriorPack.ProductId,
                    !GameData.Characters.Collected.Contains(_warriorPack.HelmetId));

                if (!GameData.PremiumPacks.HasAppearanceTime(_warriorPack.ProductId))
                {
                    GameData.PremiumPacks.SetAppearanceTime(_warriorPack.ProductId,
                        UnbiasedTime.Instance.Now().AddHours(_warriorPack.OffsetTime));
                }
            }
            
            // Buying a helmet directly also ends the pack built around that helmet, and clears
            // that pack from the offer if it is the current one.
            if (product.definition.id == _warriorPack.HelmetId)
            {
                GameData.PremiumPacks.SetAvailability(_warriorPack.ProductId, false);
                if (CurrentPremiumPack.Value == _warriorPack)
                {
                    CurrentPremiumPack.Value = null;
                    GameData.PremiumPacks.CurrentPackId = null;
                }
            }
            else if (product.definition.id == _tempOffer.HelmetId)
            {
                GameData.PremiumPacks.SetAvailability(_tempOffer.ProductId, false);
                if (CurrentPremiumPack.Value == _tempOffer)
                {
                    CurrentPremiumPack.Value = null;
                    GameData.PremiumPacks.CurrentPackId = null;
                }
            }
        }
    }
}
