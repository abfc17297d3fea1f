/*
 * Resource label shown as text. Setting Value writes the number to the TextMeshPro text and caches
 * it; reading returns the cached number.
 */
using Assets.Scripts.Extentions;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.Windows.RewardWindows
{
    public sealed class TextResourceLabel : ResourceLabel
    {
        [SerializeField]
        private TextMeshProUGUI _label;

        private int _value;

        public override int Value
        {
            get { return _value; }
            set
            {
                _label.text = value.ToString();
                _value = value;
            }
        }
    }
}
