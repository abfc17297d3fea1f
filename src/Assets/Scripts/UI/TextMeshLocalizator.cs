/*
 * Localizes a world-space TextMeshPro the same way. Awake always takes the authored text as the
 * key, writes its translation and re-applies it on every language change until the object is
 * destroyed.
 */
using TMPro;
using UnityEngine;
using Assets.Scripts.Localization;

namespace Assets.Scripts.UI
{
    [RequireComponent(typeof(TextMeshPro))]
    public class TextMeshLocalizator : MonoBehaviour
    {
        private TextMeshPro _textComponent;
        private string _localizationKey;

        private void Awake()
        {
            _textComponent = GetComponent<TextMeshPro>();
            // The key is read once, before the text is overwritten with the translation.
            _localizationKey = _textComponent.text;
            LocalizationText.Language.Changed += LanguageOnChanged;
            LanguageOnChanged(_localizationKey);
        }

        private void OnDestroy()
        {
            LocalizationText.Language.Changed -= LanguageOnChanged;
        }

        private void LanguageOnChanged(string language)
        {
            _textComponent.text = LocalizationText.GetText(_localizationKey);
        }
    }
}
