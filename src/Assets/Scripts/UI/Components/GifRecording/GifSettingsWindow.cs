using UnityEngine;

namespace Assets.Scripts.UI.Components.GifRecording
{
    public class GifSettingsWindow : Window
    {
        [SerializeField]
        private ToggleButton _recordGifs;

        [SerializeField]
        private string _localizationKeyEnabled;

        [SerializeField]
        private string _localizationKeyDisabled;

        [SerializeField]
        private TextLocalizator _statusTextLocalizator;

        /// <summary>
        /// Subscribing only while enabled keeps the hidden window from reacting; the label is
        /// refreshed on enable and on each state change.
        /// </summary>
        private void OnEnable()
        {
            _recordGifs.State.Changed += IsGifRecordingActivatedOnChanged;
            IsGifRecordingActivatedOnChanged(_recordGifs.State.Value);
        }

        private void OnDisable()
        {
            _recordGifs.State.Changed -= IsGifRecordingActivatedOnChanged;
        }

        private void IsGifRecordingActivatedOnChanged(bool isEnabled)
        {
            _statusTextLocalizator.SetLocalizationKey(isEnabled ? _localizationKeyEnabled : _localizationKeyDisabled);
        }
    }
}
