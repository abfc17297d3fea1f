/*
 * Keeps at most one premium pack visible. It listens to the manager's current pack description and
 * first hides the pack it showed before. It then finds the serialized pack whose ProductId
 * matches, passes it the description and shows it. A null description leaves every pack hidden,
 * and an id with no matching pack is logged.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Extentions;
using Assets.Scripts.PremiumPacks;
using UnityEngine;

namespace Assets.Scripts.UI.Components
{
    public class PremiumPacksController : MonoBehaviour
    {
        [SerializeField] private List<PremiumPack> _premiumPacks;
        
        private PremiumPack _currentPremiumPack;

        private void Awake()
        {
            MonoSingleton<PremiumPackManager>.Instance.CurrentPremiumPack.Changed += CurrentPremiumPackOnChanged;
            // Applying the current value at Awake shows a pack that was chosen before this
            // controller existed.
            CurrentPremiumPackOnChanged(MonoSingleton<PremiumPackManager>.Instance.CurrentPremiumPack);
        }

        private void OnDestroy()
        {
            // The manager may already be disposed during teardown, in which case the
            // unsubscription is skipped.
            if (!MonoSingleton<PremiumPackManager>.IsDisposed)
            {
                MonoSingleton<PremiumPackManager>.Instance.CurrentPremiumPack.Changed -= CurrentPremiumPackOnChanged;
            }
        }

        private void CurrentPremiumPackOnChanged(PremiumPackDescription premiumPackDescription)
        {
            if (_currentPremiumPack != null)
            {
                _currentPremiumPack.Hide();
                _currentPremiumPack = null;
            }

            if (premiumPackDescription == null)
            {
                return;;
            }
            
            _currentPremiumPack = _premiumPacks.FirstOrDefault(p => p.ProductId == premiumPackDescription.ProductId);
            if (_currentPremiumPack == null)
            {
                Debug.LogError("Unable to find pack for: " + premiumPackDescription.ProductId);

                return;
            }

            _currentPremiumPack.SetDescription(premiumPackDescription);
            _currentPremiumPack.Show();
        }
    }
}
