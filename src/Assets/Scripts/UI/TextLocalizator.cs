/*
 * Swaps a TextMeshProUGUI label's text for the localized string of a key and refreshes it whenever
 * the language changes. If no key was set before Awake, the label's authored text becomes the key.
 * SetLocalizationKey replaces the key and refreshes straight away.
 */
using Assets.Scripts.Localization;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI
{
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class TextLocalizator : MonoBehaviour
    {
        private TextMeshProUGUI _textComponent;
        private string _localizationKey;

        private TextMeshProUGUI TextComponent
        {
            // Fetched lazily, so SetLocalizationKey also works if it is called before Awake.
            get { return _textComponent ?? (_textComponent = GetComponent<TextMeshProUGUI>()); }
        }

        private void Awake()
        {
            if (string.IsNullOrEmpty(_localizationKey))
            {
                _localizationKey = TextComponent.text;
            }
            
            LocalizationText.Language.Changed += LanguageOnChanged;
            // The handler ignores its argument; this call just applies the text once.
            LanguageOnChanged(_localizationKey);
        }

        private void OnDestroy()
        {
            LocalizationText.Language.Changed -= LanguageOnChanged;
        }

        private void LanguageOnChanged(string language)
        {
            TextComponent.text = LocalizationText.GetText(_localizationKey);
        }

        public void SetLocalizationKey(string newLocalizationKey)
        {
            _localizationKey = newLocalizationKey;
            LanguageOnChanged(LocalizationText.Language.Value);
        }
    }
}
