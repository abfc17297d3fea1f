/*
 * Window around a single premium pack offer. Awake fills the pack from
 * PremiumPackManager.TempOffer and subscribes to PackApplied, so applying the pack hides the
 * window; OnDestroy unsubscribes. Show and Hide pass through to the pack, and Show also brings up
 * the bottom UI panel.
 */
using Assets.Scripts.Extentions;
using Assets.Scripts.PremiumPacks;
using Assets.Scripts.UI.Components;
using UnityEngine;

namespace Assets.Scripts.UI.Windows
{
    public class TempOfferWindow : Window
    {
        [SerializeField]
        private PremiumPack _premiumPack;

        protected override void Awake()
        {
            base.Awake();

            _premiumPack.SetDescription(PremiumPackManager.TempOffer);
            _premiumPack.PackApplied += OnPackApplied;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _premiumPack.PackApplied -= OnPackApplied;
        }

        private void OnPackApplied(PremiumPack premiumPack)
        {
            Hide(false);
        }

        public override void Show()
        {
            base.Show();
            _premiumPack.Show();
            MonoSingleton<GameController>.Instance.UIController.ShowBotPanel();
        }

        public override void Hide(bool immediately)
        {
            base.Hide(immediately);
            _premiumPack.Hide(immediately);
        }
    }
}
