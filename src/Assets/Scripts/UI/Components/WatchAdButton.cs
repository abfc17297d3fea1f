/*
 * Fillable button for a rewarded gold ad with a cooldown. Initialize subscribes to the
 * next-ad-time setting and applies its current value. Update turns the remaining time into
 * progress over the gold ads period and a countdown label, and the filled-state override swaps the
 * not-ready group for the normal label. A click hides the button and waits for the ad-finished
 * event tagged gold. It then sets the next ad time one period ahead and opens the reward window.
 */
using System;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using Assets.Scripts.UI.Windows.RewardWindows;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.Components
{
    public sealed class WatchAdButton : FillableButton
    {
        [SerializeField] private TextMeshProUGUI _textLabel;
        [SerializeField] private TextMeshProUGUI _timeoutLabel;
        [SerializeField] private GameObject _notReadyTextGroup;
        [SerializeField] private string _format;
        [SerializeField] private AdRewardWindow _adRewardWindow;

        private DateTime _finalTimestamp;

        /// <summary>
        /// Reflects only the ad manager's reward readiness, not the cooldown.
        /// </summary>
        public bool IsAvailable
        {
            get
            {
                return MonoSingleton<AdManager>.Instance.IsRewardReady; 
            }
        }

        protected override void Awake()
        {
            base.Awake();

            Click += OnClick;
        }

        protected override void Update()
        {
            var timeSpan = _finalTimestamp - UnbiasedTime.Instance.Now();
            
            // Example: a 600-second period with 150 seconds left gives 1 - 150/600 = 0.75.
            Progress.Value = 1 - (float) timeSpan.TotalSeconds / GameSettings.GoldAdsPeriod;

            _timeoutLabel.text = string.Format(_format, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            Click -= OnClick;
            GameSettings.NextAdTime.Changed -= NextAdTimeChanged;
        }

        private void OnClick(ButtonComponent buttonComponent)
        {
            // Subscribing before the ad is requested means a finish event raised during the call
            // is still caught.
            AdManager.AdFinished += AdManagerOnAdFinished;
            Hide(true);
            MonoSingleton<AdManager>.Instance.ShowRewardedAd("gold");
        }

        private void AdManagerOnAdFinished(string adTag)
        {
            if (adTag == "gold")
            {
                AdManager.AdFinished -= AdManagerOnAdFinished;
                // The new cooldown starts when the ad finishes, and the Initialize subscription
                // copies it into _finalTimestamp.
                GameSettings.NextAdTime.Value = UnbiasedTime.Instance.Now().AddSeconds(GameSettings.GoldAdsPeriod);

                _adRewardWindow.Show();
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            
            GameSettings.NextAdTime.Changed += NextAdTimeChanged;
            NextAdTimeChanged(GameSettings.NextAdTime.Value);
        }

        protected override void IsFilledOnChanged(bool isFilled)
        {
            base.IsFilledOnChanged(isFilled);
            
            if (isFilled)
            {
                _notReadyTextGroup.SetActive(false);
                _textLabel.gameObject.SetActive(true);
            }
            else
            {
                _notReadyTextGroup.SetActive(true);
                _textLabel.gameObject.SetActive(false);
            }
        }

        private void NextAdTimeChanged(DateTime newTimeStamp)
        {
            _finalTimestamp = newTimeStamp;
        }
    }
}
