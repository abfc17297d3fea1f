/*
 * Drives the start menu: it shows and hides the logo, the daily quests button, the record toggle
 * and the temporary offer button, and it counts the offer down every frame. Awake subscribes to
 * the offer button and to the close events of the offer and daily quests windows, and OnDestroy
 * removes the same handlers. Closing either window asks UIController to show the menu again. Show
 * and Hide share _coroutinePointer: Show cancels the delayed deactivation that a non-immediate
 * Hide schedules, so reopening quickly is not undone.
 */
using System.Collections;
using Assets.Scripts.DailyQuests;
using Assets.Scripts.Extentions;
using Assets.Scripts.Localization;
using Assets.Scripts.PremiumPacks;
using Assets.Scripts.Services;
using Assets.Scripts.Tutorial;
using Assets.Scripts.UI.Components.StartScreen;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI
{
    public class StartMenuScreen : MonoBehaviour
    {
        [SerializeField] private TutorialController _tutorialController;

        [SerializeField] private Components.ToggleComponent _recordToggle;
        [SerializeField] private Components.ButtonComponent _tempOfferButton;
        [SerializeField] private Animator _logoAnimator;

        [SerializeField] private TextMeshProUGUI _tempOfferTimer;
        [SerializeField] private string _tempOfferTimerFormat;

        [SerializeField] private DailyQuestsButton _dailyQuestsButton;
        [SerializeField] private UIController _uiController;

        private IEnumerator _coroutinePointer;

        /// <summary>
        /// Set by Show and cleared by Hide, so other components such as the recording controller
        /// can poll it.
        /// </summary>
        public static bool IsShown { get; private set; }

        private void Awake()
        {
            _tempOfferButton.Click += TempOfferButtonOnClick;
            _uiController.TempOfferWindow.Closed += PremiumPacksWindowOnClosed;
            _uiController.DailyQuestsWindow.Closed += DailyQuestsWindowOnClosed;

            _dailyQuestsButton.Initialize(_uiController);
        }

        private void Update()
        {
            // Measured with UnbiasedTime rather than the device clock; the value becomes negative
            // after expiry.
            var remainingTime = GameData.PremiumPacks
                .GetExpirationTime(PremiumPackManager.TempOffer.ProductId) - UnbiasedTime.Instance.Now();

            // With a day or more left, the hours slot shows total hours. For example, 1 day 3 h 5
            // min gives 27 rather than 3. The format receives hours, minutes and seconds as
            // arguments 0 to 2.
            _tempOfferTimer.text = string.Format(
                _tempOfferTimerFormat, remainingTime.Days > 0 ? Mathf.FloorToInt((float) remainingTime.TotalHours) : remainingTime.Hours,
                remainingTime.Minutes, remainingTime.Seconds);

            // Once no time remains, the button is disabled and hidden again on every frame.
            if (remainingTime.TotalSeconds > 0)
                return;

            _tempOfferButton.IsInteractable = false;
            _tempOfferButton.Hide(false);
        }

        private void OnDestroy()
        {
            _uiController.DailyQuestsWindow.Closed -= DailyQuestsWindowOnClosed;

            _tempOfferButton.Click -= TempOfferButtonOnClick;
            _uiController.TempOfferWindow.Closed -= PremiumPacksWindowOnClosed;
        }

        private void PremiumPacksWindowOnClosed(Components.Window window)
        {
            _uiController.ShowStartMenu();
        }

        private void DailyQuestsWindowOnClosed()
        {
            _uiController.ShowStartMenu();
        }

        private void TempOfferButtonOnClick(Components.ButtonComponent buttonComponent)
        {
            _uiController.TempOfferWindow.Show();
            GameController.Instance.UIController.HideStartMenu();
        }

        public void Show(bool isInitialTutorialOver)
        {
            gameObject.SetActive(true);
            IsShown = true;
            // Stops a pending deactivation from an earlier Hide, which would otherwise switch the
            // menu off after this Show.
            CoroutinesHolder.Stop(ref _coroutinePointer);

            if (isInitialTutorialOver)
            {
                _dailyQuestsButton.Show();
                _dailyQuestsButton.IsInteractable = DailyQuestsManager.AreQuestsAvailable;
            }
            else
            {
                _dailyQuestsButton.Hide(true);
            }

            // The logo stays off only on a first launch with no sessions played and no stored
            // intro time.
            _logoAnimator.gameObject.SetActive(GameSettings.GameSessionsAmount != 0 ||
                                                Services.PlayerPrefs.HasKey("NextIntroTime"));

            _tutorialController.LaunchTutorial();

            if (GameSettings.GameSessionsAmount.Value >= GameSettings.RecordButtonUnlockRound)
            {
                _recordToggle.Show();
            }

            if (PremiumPackManager.Instance.CurrentPremiumPack.Value == PremiumPackManager.TempOffer)
            {
                _tempOfferButton.IsInteractable = true;
                _tempOfferButton.Show();
            }

            GameController.IsGoButtonActive = true;
        }

        public void ShowIntro()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// With immediate, the menu and logo switch off at once. Otherwise the LogoHide animation
        /// plays and both switch off 2 seconds later. The child controls are hidden in both cases.
        /// </summary>
        public void Hide(bool immediate = false)
        {
            IsShown = false;

            if (immediate)
            {
                gameObject.SetActive(false);
                _logoAnimator.gameObject.SetActive(false);
            }
            else
            {
                _logoAnimator.Play("LogoHide");
                // The callback clears the pointer, so a later Show has nothing left to stop.
                CoroutinesHolder.AfterSeconds(ref _coroutinePointer, 2f, () =>
                {
                    gameObject.SetActive(false);
                    _logoAnimator.gameObject.SetActive(false);
                    _coroutinePointer = null;
                });
            }

            _dailyQuestsButton.Hide(immediate);

            GameController.IsGoButtonActive = false;
            _recordToggle.Hide(immediate);

            _tempOfferButton.Hide(immediate);
        }

        /// <summary>
        /// Leaves the menu object active and does not change IsShown or the go button flag.
        /// </summary>
        public void TempHide()
        {
            _logoAnimator.Play("LogoHide");
            _dailyQuestsButton.Hide(false);
            _uiController.DailyQuestsWindow.Hide(false);
        }
    }
}
