/*
 * Piggy bank bonus popup: the Bonus setter writes the number to its label, and Show displays the
 * popup and schedules Hide after the configured display time.
 */
using System.Collections;
using Assets.Scripts.Services;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.Components
{
    public sealed class PiggyBankBonus : DisplayableComponent
    {
        [SerializeField] private float _displayTime;
        [SerializeField] private TextMeshProUGUI _bonusCountLabel;

        private IEnumerator _hideCoroutine;

        /// <summary>
        /// Write-only: the value is kept only as the label's text.
        /// </summary>
        public int Bonus
        {
            set
            {
                _bonusCountLabel.text = value.ToString();
            }
        }

        public override void Show()
        {
            base.Show();

            CoroutinesHolder.AfterSeconds(ref _hideCoroutine, _displayTime, () => Hide());
        }
    }
}
