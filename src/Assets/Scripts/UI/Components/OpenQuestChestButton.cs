/*
 * Chest button with two states. In the default state a click plays the chest-opening animation at
 * once. In the other state it shows a rewarded ad and plays the animation when an ad-finished
 * event arrives with the matching tag. Show resets the button to the default state, ShowState
 * chooses either state, and every click hides the button immediately.
 */
using Assets.Scripts.Services;
using UnityEngine;

namespace Assets.Scripts.UI.Components
{
    public class OpenQuestChestButton : ButtonComponent
    {
        [SerializeField] private GameObject _adIcon;
        [SerializeField] private GameObject _openText;
        [SerializeField] private Animator _chestAnimator;

        /// <summary>
        /// True when a click opens the chest directly; false when an ad must be watched first.
        /// </summary>
        private bool _isDefaultState;

        protected override void Awake()
        {
            base.Awake();
            
            Click += OnClick;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Click -= OnClick;
            AdManager.AdFinished -= AdManagerOnAdFinished;
        }

        public override void Show()
        {
            base.Show();
            _adIcon.SetActive(false);
            _openText.SetActive(true);
            _isDefaultState = true;
        }

        public void ShowState(bool isDefaultState)
        {
            if (isDefaultState)
            {
                Show();
            }
            else
            {
                _adIcon.SetActive(true);
                _openText.SetActive(false);
            }
            
            // Show already sets this for the true case; the assignment matters for the ad state.
            _isDefaultState = isDefaultState;
        }

        private void OnClick(ButtonComponent buttonComponent)
        {
            if (_isDefaultState)
            {
                _chestAnimator.Play("ChestOpening");
            }
            else
            {
                // The handler removes itself when the matching tag arrives. If that ad never
                // finishes, the subscription stays until the next click or destroy.
                AdManager.AdFinished -= AdManagerOnAdFinished;
                AdManager.AdFinished += AdManagerOnAdFinished;
                AdManager.Instance.ShowRewardedAd("DoubleQuestReward");
            }
            
            Hide(true);
        }

        private void AdManagerOnAdFinished(string adTag)
        {
            if (adTag == "DoubleQuestReward")
            {
                // Removing the handler here keeps later ads with the same tag from replaying the
                // animation.
                AdManager.AdFinished -= AdManagerOnAdFinished;
                _chestAnimator.Play("ChestOpening");
            }
        }
    }
}
