/*
 * Settings panel that mirrors saved options in toggles and writes changes back. On enable it loads
 * every toggle from GameData before attaching handlers, so those assignments write nothing back.
 * Toggle handlers store the inverse of an off flag and refresh the matching audio or blood state.
 * The progress toggle shows on only when a sync callback reports true. Buttons open subwindows,
 * external pages or purchase restore, and some also record analytics.
 */
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using Assets.Scripts.Services.SocialNetworking;
using Assets.Scripts.UI.Components;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Windows
{
    public class SettingsWindow : MonoBehaviour
    {
        [SerializeField]
        private Button _languageButton;

        [SerializeField]
        private Button _restorePurchasesButton;

        [SerializeField]
        private Button _creditsButton;

        [SerializeField]
        private Button _privacyButton;

        [SerializeField]
        private ToggleComponent _soundToggle;

        [SerializeField]
        private ToggleComponent _bloodToggle;

        [SerializeField]
        private ToggleComponent _musicToggle;

        [SerializeField]
        private ToggleComponent _orientationToggle;

        [SerializeField]
        private ToggleComponent _saveProgressToggle;

        [SerializeField]
        private Button _followUsVkButton;

        [SerializeField]
        private Button _followUsFbButton;

        [SerializeField]
        private Button _rateUsButton;

        [SerializeField]
        private GameObject _languageWindow;

        [SerializeField]
        private CreditsWindow _creditsWindow;

        private void OnEnable()
        {
            // Each toggle shows on when its setting is not turned off. The orientation toggle
            // shows on when rotation is locked, which is anything but AutoRotation.
            _soundToggle.State.Value = !GameData.Settings.IsSoundsTurnedOff;
            _bloodToggle.State.Value = !GameData.Settings.IsBloodTurnedOff;
            _musicToggle.State.Value = !GameData.Settings.IsMusicTurnedOff;
            _orientationToggle.State.Value = GameData.Settings.ScreenOrientation != ScreenOrientation.AutoRotation;
            _saveProgressToggle.State.Value = GameData.ProgressSynchronization.GameProgressIsSyncActivated;

            _languageButton.onClick.AddListener(LanguageButtonOnClicked);
            _restorePurchasesButton.onClick.AddListener(RestorePurchasesButtonOnClicked);
            _creditsButton.onClick.AddListener(CreditsButtonOnClicked);
            _privacyButton.onClick.AddListener(PrivacyButtonOnClicked);

            _soundToggle.State.Changed += SoundToggleStateOnChanged;
            _bloodToggle.State.Changed += BloodToggleStateOnChanged;
            _musicToggle.State.Changed += MusicToggleStateOnChanged;
            _orientationToggle.State.Changed += OrientationToggleStateOnChanged;
            _saveProgressToggle.State.Changed += SaveProgressToggleStateOnChanged;

            _followUsVkButton.onClick.AddListener(FollowUsVkButtonOnClicked);
            _followUsFbButton.onClick.AddListener(FollowUsFbButtonOnClicked);
            _rateUsButton.onClick.AddListener(RateUsButtonOnClicked);
        }

        /// <summary>
        /// Removes each listener and handler added in OnEnable, so reopening the window does not
        /// stack them.
        /// </summary>
        private void OnDisable()
        {
            _languageButton.onClick.RemoveListener(LanguageButtonOnClicked);
            _restorePurchasesButton.onClick.RemoveListener(RestorePurchasesButtonOnClicked);
            _creditsButton.onClick.RemoveListener(CreditsButtonOnClicked);
            _privacyButton.onClick.RemoveListener(PrivacyButtonOnClicked);

            _soundToggle.State.Changed -= SoundToggleStateOnChanged;
            _bloodToggle.State.Changed -= BloodToggleStateOnChanged;
            _musicToggle.State.Changed -= MusicToggleStateOnChanged;
            _orientationToggle.State.Changed -= OrientationToggleStateOnChanged;
            _saveProgressToggle.State.Changed -= SaveProgressToggleStateOnChanged;

            _followUsVkButton.onClick.RemoveListener(FollowUsVkButtonOnClicked);
            _followUsFbButton.onClick.RemoveListener(FollowUsFbButtonOnClicked);
            _rateUsButton.onClick.RemoveListener(RateUsButtonOnClicked);
        }
        private void LanguageButtonOnClicked()
        {
            _languageWindow.gameObject.SetActive(true);
        }

        private void RestorePurchasesButtonOnClicked()
        {
            MonoSingleton<GameController>.Instance.RestPurchases();
        }

        private void CreditsButtonOnClicked()
        {
            _creditsWindow.gameObject.SetActive(true);
        }

        /// <summary>
        /// Opens the privacy page through Application.OpenURL.
        /// </summary>
        private void PrivacyButtonOnClicked()
        {
            Application.OpenURL("http://studio.example/privacy");
        }

        /// <summary>
        /// Stores the inverse of the toggle, then refreshes the UI audio state.
        /// </summary>
        private void SoundToggleStateOnChanged(bool isOn)
        {
            GameData.Settings.IsSoundsTurnedOff = !isOn;
            UiAudioManager.UiAudioInstance.UpdateState();
        }

        private void BloodToggleStateOnChanged(bool isOn)
        {
            // Updates both the saved setting and the static GameController.IsNoBlood flag.
            GameData.Settings.IsBloodTurnedOff = !isOn;
            GameController.IsNoBlood = !isOn;
        }

        private void MusicToggleStateOnChanged(bool isOn)
        {
            GameData.Settings.IsMusicTurnedOff = !isOn;
            MusicScript.Instance.UpdateState();
        }

        private void OrientationToggleStateOnChanged(bool isOn)
        {
            // On locks the screen to its orientation at this moment; off returns to AutoRotation.
            // Example: turning it on while in landscape keeps landscape.
            GameData.Settings.ScreenOrientation = isOn ? Screen.orientation : ScreenOrientation.AutoRotation;
        }

        private void SaveProgressToggleStateOnChanged(bool isOn)
        {
            // Turning on does not set the flag directly. The toggle is pushed back off with the
            // handler detached, so that reset does not re-enter this method, and the flag and
            // toggle then follow the sync result.
            if (isOn)
            {
                _saveProgressToggle.State.Changed -= SaveProgressToggleStateOnChanged;
                _saveProgressToggle.State.Value = false;
                _saveProgressToggle.State.Changed += SaveProgressToggleStateOnChanged;

                // The stored flag and the toggle both take the callback's result. The handler is
                // detached while the toggle is set, so the assignment does not recurse.
                MonoSingleton<SocialNetworksManager>.Instance.ProgressSavingManager.TryToSyncProgress(true, true, result =>
                {
                    GameData.ProgressSynchronization.GameProgressIsSyncActivated = result;
                    
                    _saveProgressToggle.State.Changed -= SaveProgressToggleStateOnChanged;
                    _saveProgressToggle.State.Value = result;
                    // A window closed meanwhile subscribes again when it opens.
                    if (isActiveAndEnabled)
                        _saveProgressToggle.State.Changed += SaveProgressToggleStateOnChanged;
                });
            }
            else
            {
                // Turning off clears the flag without calling the sync manager.
                GameData.ProgressSynchronization.GameProgressIsSyncActivated = false;
            }
        }
		
		/// <summary>
		/// Both follow buttons open an external page, log their own design event and set the same
		/// IsFollowUsPressed flag.
		/// </summary>
		private void FollowUsVkButtonOnClicked()
        {
            Application.OpenURL("http://vk.example/game");
			GameAnalytics.NewDesignEvent("FollowUsButton");
			GameSettings.IsFollowUsPressed = true;
        }
		
		private void FollowUsFbButtonOnClicked()
        {
            Application.OpenURL("https://fb.example/game");
			GameAnalytics.NewDesignEvent("FollowUsFbButton");
			GameSettings.IsFollowUsPressed = true;
        }
		
		        private void RateUsButtonOnClicked()
        {
            Application.OpenURL("https://store.example/apps/details?id=com.example.game");
			// The session count goes with the event as its value; IsRateButtonPressed is set
			// afterwards.
			GameAnalytics.NewDesignEvent("RateButton", GameSettings.GameSessionsAmount);
			GameSettings.IsRateButtonPressed = true;
        }
    }
}
