/*
 * Shows the device and cloud saves side by side and lets the player pick one. Display runs it in
 * conflict or unlink mode, stores the callback, fills both progress views, sets the title and
 * device-button keys, then activates the object so OnEnable wires the buttons. Picking cloud
 * always hands the callback to the cloud confirmation dialog. Picking device does the same in
 * conflict mode, but in unlink mode it invokes the callback directly with the device progress and
 * true. Cancel passes null and false, and every button hides the dialog first.
 */
using System;
using Assets.Scripts.Extentions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ProgressSavingSystem
{
    [AddComponentMenu("Progress saving system/DifferenceDialog", 3)]
    public class DifferenceDialog : MonoBehaviour
    {
        [SerializeField] private GameProgressView _deviceGameProgressView;
        [SerializeField] private GameProgressView _cloudGameProgressView;
        [SerializeField] private ConfirmationDialog _deviceConfirmationDialog;
        [SerializeField] private ConfirmationDialog _cloudConfirmationDialog;

        [SerializeField] private TextLocalizator _title;
        [SerializeField] private TextLocalizator _deviceButtonLabel;


        [SerializeField] private Button _useDeviceDataButton;
        [SerializeField] private Button _useCloudDataButton;
        [SerializeField] private Button _cancelButton;


        [SerializeField] private string _conflictTitle;
        [SerializeField] private string _conflictDeviceButtonLabel;

        [SerializeField] private string _unlinkTitle;
        [SerializeField] private string _unlinkDeviceButtonLabel;

        /// <summary>
        /// Receives the chosen progress and a flag. It is either invoked here or handed on
        /// unchanged to a confirmation dialog, which then answers through it.
        /// </summary>
        private Action<Services.ProgressSavingSystem.GameProgress, bool> _callback;
        private bool _isUnlink;

        /// <summary>
        /// Display activates the object and every click deactivates it, so these listeners exist
        /// only while the dialog is visible. Pairing them with OnDisable keeps repeated showings
        /// from stacking duplicate handlers.
        /// </summary>
        private void OnEnable()
        {
            _useCloudDataButton.onClick.AddListener(OnUseCloudDataButtonClick);
            _useDeviceDataButton.onClick.AddListener(OnUseDeviceDataButtonClick);
            _cancelButton.onClick.AddListener(OnCancelButtonClick);
        }

        private void OnDisable()
        {
            _useCloudDataButton.onClick.RemoveListener(OnUseCloudDataButtonClick);
            _useDeviceDataButton.onClick.RemoveListener(OnUseDeviceDataButtonClick);
            _cancelButton.onClick.RemoveListener(OnCancelButtonClick);
        }

        public void Display(Services.ProgressSavingSystem.GameProgress deviceGameProgress,
            Services.ProgressSavingSystem.GameProgress cloudGameProgress,
            Action<Services.ProgressSavingSystem.GameProgress, bool> callback, bool isUnlik = false)
        {
            _callback = callback;
            _deviceGameProgressView.GameProgress = deviceGameProgress;
            _cloudGameProgressView.GameProgress = cloudGameProgress;

            // Kept because OnUseDeviceDataButtonClick runs later and branches on the mode chosen
            // here.
            _isUnlink = isUnlik;
            if (isUnlik)
            {
                _title.SetLocalizationKey(_unlinkTitle);
                _deviceButtonLabel.SetLocalizationKey(_unlinkDeviceButtonLabel);
            }
            else
            {
                _title.SetLocalizationKey(_conflictTitle);
                _deviceButtonLabel.SetLocalizationKey(_conflictDeviceButtonLabel);
            }

            // Activation comes last so OnEnable attaches listeners only after the views and labels
            // already hold this call's data.
            gameObject.SetActive(true);
        }

        private void OnUseCloudDataButtonClick()
        {
            gameObject.SetActive(false);
            // The progress is read back from the view, which stored it in Display, so no separate
            // field is needed.
            _cloudConfirmationDialog.SetData(_cloudGameProgressView.GameProgress, _callback);
        }

        private void OnUseDeviceDataButtonClick()
        {
            gameObject.SetActive(false);

            // In unlink mode a device choice skips confirmation and reports true at once. In
            // conflict mode it goes through the device confirmation dialog like the cloud path.
            if (_isUnlink)
            {
                _callback.SafeInvoke(_deviceGameProgressView.GameProgress, true);
            }
            else
            {
                _deviceConfirmationDialog.SetData(_deviceGameProgressView.GameProgress, _callback);
            }
        }

        private void OnCancelButtonClick()
        {
            gameObject.SetActive(false);
            // Null progress with false is how the caller tells a cancel apart from a choice.
            _callback.SafeInvoke(null, false);
        }
    }
}
