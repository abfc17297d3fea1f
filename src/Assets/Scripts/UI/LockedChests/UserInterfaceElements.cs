/*
 * Holds the countdown bar for a chest being unlocked and the asset that maps each chest rarity to
 * its description. Activate starts the countdown. Each frame then redraws the bar, the remaining
 * time and the crown price, and Finished fires once the deadline has passed.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Extentions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.LockedChests
{
    public class LockedChestUnlockProgress : MonoBehaviour
    {
        [SerializeField] private Image _fillImage;
        [SerializeField] private string _format;
        [SerializeField] private TextMeshProUGUI _timeoutLabel;
        [SerializeField] private TextMeshProUGUI _unlockPrice;

        private DateTime _finalTimestamp;
        private float _unlockTime;

        public event Action Finished;
        public int Price { get; private set; }

        public void Activate(DateTime finalTimestamp, float unlockTime)
        {
            _finalTimestamp = finalTimestamp;
            _unlockTime = unlockTime;

            // Enabling the component resumes Update. The direct call fills the labels and Price
            // before the first frame.
            enabled = true;
            Update();
        }

        private void Update()
        {
            if (Time.timeScale > 0)
            {
                if (_finalTimestamp < UnbiasedTime.Instance.Now())
                {
                    Finished.SafeInvoke();
                    // After Finished fires, Update stays off until the next Activate.
                    enabled = false;
                    return;
                }

                var delta = _finalTimestamp - UnbiasedTime.Instance.Now();
                // Shows the fraction elapsed: with 3600 s in total and 900 s left, the bar is at
                // 0.75.
                _fillImage.fillAmount = 1 - (float) delta.TotalSeconds / _unlockTime;
                _timeoutLabel.text = string.Format(_format, delta.Hours, delta.Minutes, delta.Seconds);

                // Charges one crown per started ten minutes, so 601 s left costs 2.
                Price = Mathf.CeilToInt((float) delta.TotalSeconds / 600);
                _unlockPrice.text = Price.ToString();
            }
            else
            {
                // While the time scale is zero nothing is redrawn or finished. Instead the
                // deadline is moved later by the frame's delta time.
                _finalTimestamp = _finalTimestamp.AddSeconds(Time.deltaTime);
            }
        }
    }

    public class LockedChestsDescriptions : SingletonResourcesAsset<LockedChestsDescriptions>
    {
        [SerializeField] private List<LockedChestDescription> _descriptions;

        public LockedChestDescription this[LockedChestRarity type]
        {
            get
            {
                // The first description with this rarity wins. A missing rarity logs an error and
                // returns null.
                var result = _descriptions.Find(d => d.Type == type);
                if (result == null)
                {
                    Debug.LogError($"Unexpected chest rarity: {type}");
                    return null;
                }

                return result;
            }
        }
    }
}
