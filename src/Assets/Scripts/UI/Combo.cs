/*
 * Counts monster deaths into a shared combo that resets after a quiet period. Each death adds one
 * to the count and restarts a timer on the coroutine holder. When the timer runs out, the count
 * returns to zero and the label is cleared. From the second kill of a streak, the label shows the
 * localized prefix with the count and plays a flash.
 */
using UnityEngine;
using System.Collections;
using Assets.Scripts;
using Assets.Scripts.Extentions;
using Assets.Scripts.Localization;
using Assets.Scripts.Services;
using TMPro;

namespace Assets.Scripts.UI
{
    [RequireComponent(typeof (TextMeshProUGUI))]
    [RequireComponent(typeof (Animator))]
    public class Combo : MonoBehaviour
    {
        [SerializeField]
        private string _localizationKey;

        [SerializeField]
        private float _displayTime;

        private TextMeshProUGUI _text;

        private Animator _animator;

        /// <summary>
        /// Static, so every Combo instance and any other reader share one count.
        /// </summary>
        private static readonly Observable<int> _points = new Observable<int>(0);

        public static Observable<int> Points
        {
            get { return _points; }
        }

        private IEnumerator _comboTimer;

        private void Start()
        {
            _text = GetComponent<TextMeshProUGUI>();
            _animator = GetComponent<Animator>();
            Monster.Died += MonsterOnDied;
        }

        private void MonsterOnDied(Monster monster, GameObject source, DeathType deathType)
        {
            Points.Value++;
            // Only the latest death's timer survives. With a 2-second display time, kills at 0 and
            // 1.5 seconds reset the count at 3.5 seconds.
            if (_comboTimer != null)
            {
                CoroutinesHolder.Instance.StopCoroutine(_comboTimer);
            }
            _comboTimer = CoroutinesHolder.Instance.AfterSeconds(_displayTime, () =>
            {
                Points.Value = 0;
                if (_text) _text.text = string.Empty;
            });
            // shown from two monsters on.
            if (Points > 1)
            {
                _text.text = LocalizationText.GetText(_localizationKey) + Points.Value;
                _animator.Play("Flash");
            }
        }

        private void OnDestroy()
        {
            Monster.Died -= MonsterOnDied;
        }
    }
}
