/*
 * Drives a fillable button's countdown to the next king gift. Initialize subscribes to the gift
 * timestamp and the chest-amount setting and applies their current values. Update turns the
 * remaining time into a progress fraction and a countdown label each frame. The filled-state
 * override swaps the countdown label for the normal text, and OnDestroy drops both subscriptions.
 */
using System;
using Assets.Scripts.Extentions;
using Assets.Scripts.PushNotificationsSystem;
using Assets.Scripts.Services;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.Components
{
    public class KingRewardButton : FillableButton
    {
        [SerializeField] private TextMeshProUGUI _textLabel;
        [SerializeField] private TextMeshProUGUI _timeoutLabel;
        [SerializeField] private string _format;

        /// <summary>
        /// Moment the next gift is due, copied from game data whenever it changes.
        /// </summary>
        private DateTime _finalTimestamp;
        /// <summary>
        /// Length in seconds of a full countdown; progress is measured against it.
        /// </summary>
        private float _interval;

        protected override void Update()
        {
            var timeSpan = _finalTimestamp - UnbiasedTime.Instance.Now();
            
            // Example: an interval of 3600 seconds with 900 seconds left gives 1 - 900/3600 =
            // 0.75.
            Progress.Value = 1 - (float) timeSpan.TotalSeconds / _interval;

            _timeoutLabel.text = string.Format(_format, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            GameData.NextGiftTime.Changed -= NextGiftTimeOnChanged;
            GameSettings.KingChestsAmount.Changed -= KingChestsAmountOnChanged;
        }

        public override void Initialize()
        {
            base.Initialize();
            
            GameData.NextGiftTime.Changed += NextGiftTimeOnChanged;
            // Calling the handler directly sets the field from the current value before any change
            // is raised.
            NextGiftTimeOnChanged(GameData.NextGiftTime.Value);
            
            GameSettings.KingChestsAmount.Changed += KingChestsAmountOnChanged;
            KingChestsAmountOnChanged(GameSettings.KingChestsAmount);
        }

        protected override void IsFilledOnChanged(bool isFilled)
        {
            base.IsFilledOnChanged(isFilled);
            
            if (isFilled)
            {
                _timeoutLabel.gameObject.SetActive(false);
                _textLabel.gameObject.SetActive(true);
            }
            else
            {
                _timeoutLabel.gameObject.SetActive(true);
                _textLabel.gameObject.SetActive(false);
            }
        }

        private void NextGiftTimeOnChanged(DateTime newTimeStamp)
        {
            _finalTimestamp = newTimeStamp;
        }

        private void KingChestsAmountOnChanged(int value)
        {
            // The interval is looked up from the current chest-amount setting.
            _interval = MonoSingleton<PushNotifications>.Instance.GetKingsChestSpawnInterval(GameSettings.KingChestsAmount);
        }
    }
}
