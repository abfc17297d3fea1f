/*
 * Drives the game-over UI: TryToActivate decides what to offer after a round, Show reveals the
 * core buttons and currency display, and Hide switches it all off again. TryToActivate is entered
 * more than once per game over: again when the share window closes during game over, and again
 * when the daily quests timer fires, so fields such as _isNewHighscore and the counters carry
 * state between those passes. Its checks run in a fixed order and most passes stop at the first
 * offer that fires, usually after scheduling Show 0.3 seconds later through CoroutinesHolder.
 */
using System.Collections;
using System.Linq;
using Assets.Scripts.DailyQuests;
using Assets.Scripts.Extentions;
using Assets.Scripts.PremiumPacks;
using Assets.Scripts.Services;
using Assets.Scripts.Services.ContentSharing;
using Assets.Scripts.Tutorial;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Leaderboards;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public class GameOverScreen : MonoBehaviour
    {
        [SerializeField] private LastMoments _lastMoments;
        [SerializeField] private Button _restartButtom;
        private Animator _restartButtonAnimator;
        [SerializeField] private ButtonComponent _openShareLastMomentsButton;
        private Animator _openShareLastMomentsButtonAnimator;
        [SerializeField] private Button _nativeLeaderboardButton;
        private Animator _nativeLeaderboardButtonAnimator;
        [SerializeField] private TextMeshProUGUI _highscore;
        [SerializeField] private KingRewardButton _kingRewardButton;
        [SerializeField] private ShareLastMomentsWindow _shareLastMomentsWindow;
        [SerializeField] private BuySkinButton _buySkinButton;
        [SerializeField] private RateButton _rateButton;
        [SerializeField] private FollowUsComponent _followUsButton;
        [SerializeField] private BuySkinButton _buyPiggyBankButton;
        [SerializeField] private WatchAdButton _watchAdButton;
        [SerializeField] private GameObject _testDriveButtonsContainer;
        [SerializeField] private System.Collections.Generic.List<TestDriveButton> _testDriveButtons;
        [SerializeField] private Leaderboard _leaderboards;
        [SerializeField] private GameObject _centralButtonsContainer;
        [SerializeField] private UIController _uiController;
        [SerializeField] private float _dailyQuestUpdatedDisplayTime;
        [SerializeField] private float _newDailyQuestCompleteDisplayTime;
        [SerializeField] private TutorialController _tutorialController;
        [SerializeField] private PremiumPacksController _premiumPacksController;

        /// <summary>
        /// Handle of the pending timer that re-runs TryToActivate and hides the daily quests
        /// window; Hide cancels it by reference.
        /// </summary>
        private IEnumerator _dailyQuestsWindowDisplayCoroutinePointer;

        /// <summary>
        /// Set only when Show reaches its end, which needs more than five sessions; on earlier
        /// sessions each Show call repeats its first steps.
        /// </summary>
        private bool _isShown = false;

        [SerializeField] private GameObject _crown;
        [SerializeField] private GameObject _crowns;
        [SerializeField] private GameObject _star;
        [SerializeField] private TextMeshProUGUI _starsText;
        [SerializeField] private GameObject _currencyBack;

        /// <summary>
        /// Per-instance counters that are never reset here, so the last-moments and follow-us
        /// offers each show at most once while this component lives.
        /// </summary>
        private int _lastMomentShownCount;
        private int _leaderboardsShownCount;
        private bool _isNewHighscore;
        private int _followUsShownCount;
        /// <summary>
        /// Number of TryToActivate passes to skip before the test drive offer can fire again; set
        /// to 10 when no helmet ids are available and lowered by one on each pass until it reaches
        /// 0.
        /// </summary>
        private int _testDriveCooldown;

        [SerializeField] private ReviveOffer _reviveOffer;

        private void Awake()
        {
            _lastMoments.Initialize();
            _kingRewardButton.Initialize();
            _watchAdButton.Initialize();
            _leaderboards.Initialize();
        }

        /// <summary>
        /// Subscriptions are paired with OnDisable, so handlers only run while the screen object is
        /// enabled.
        /// </summary>
        private void OnEnable()
        {
            _shareLastMomentsWindow.Closed += ShareLastMomentsWindowOnClosed;
            _openShareLastMomentsButton.Click += ShareButtonOnClick;
        }

        /// <summary>
        /// The animators are cached here, so Show and Hide depend on Start having run first.
        /// </summary>
        void Start()
        {
            _restartButtonAnimator = _restartButtom.GetComponent<Animator>();
            _openShareLastMomentsButtonAnimator = _openShareLastMomentsButton.GetComponent<Animator>();
            _nativeLeaderboardButtonAnimator = _nativeLeaderboardButton.GetComponent<Animator>();
        }

        void OnDisable()
        {
            _shareLastMomentsWindow.Closed -= ShareLastMomentsWindowOnClosed;
            _openShareLastMomentsButton.Click -= ShareButtonOnClick;
        }

        public void Show()
        {
            if (_isShown) return;
            // With exactly five sessions and one king chest, Show does nothing, not even the
            // restart button.
            if (Services.GameSettings.GameSessionsAmount == 5 && Services.GameSettings.KingChestsAmount == 1) return;

            _uiController.ShowBotPanel();

            _restartButtom.gameObject.SetActive(true);
            if (_restartButtonAnimator) _restartButtonAnimator.Play("Appearance");

            // Up to five sessions only the restart button appears; the share and leaderboard
            // buttons, highscore, currencies and hearts need at least six.
            if (Services.GameSettings.GameSessionsAmount <= 5) return;

            _openShareLastMomentsButton.gameObject.SetActive(true);
            _openShareLastMomentsButtonAnimator.Play("Appearance");

            _nativeLeaderboardButton.gameObject.SetActive(true);
            _nativeLeaderboardButtonAnimator.Play("Appearance");

            _highscore.gameObject.SetActive(true);
            _highscore.text = Services.GameData.Highscore.ToString();

            _crown.gameObject.SetActive(true);
            _crowns.gameObject.SetActive(true);
            _star.gameObject.SetActive(true);
            _starsText.gameObject.SetActive(true);
            _currencyBack.gameObject.SetActive(true);

            HeartsPanel.Instance.Show();

            _isShown = true;
        }

        /// <summary>
        /// With immediately set, the three main buttons are switched off; otherwise their
        /// Disappearance animations play and the objects stay active.
        /// </summary>
        public void Hide(bool immediately)
        {
            if (immediately)
            {
                _restartButtom.gameObject.SetActive(false);
                _openShareLastMomentsButton.gameObject.SetActive(false);
                _nativeLeaderboardButton.gameObject.SetActive(false);
            }
            else
            {
                _restartButtonAnimator.Play("Disappearance");
                _openShareLastMomentsButtonAnimator.Play("Disappearance");
                _nativeLeaderboardButtonAnimator.Play("Disappearance");
            }

            // Cancelling the pending timer first stops its callback from re-running TryToActivate
            // after the screen has gone.
            CoroutinesHolder.Stop(ref _dailyQuestsWindowDisplayCoroutinePointer);
            _uiController.DailyQuestsWindow.Hide(immediately);
            _lastMoments.Hide();
            _centralButtonsContainer.SetActive(false);
            _kingRewardButton.gameObject.SetActive(false);
            _rateButton.gameObject.SetActive(false);
            _followUsButton.gameObject.SetActive(false);
            _buyPiggyBankButton.gameObject.SetActive(false);
            _testDriveButtonsContainer.SetActive(false);
            _leaderboards.gameObject.SetActive(false);
            _premiumPacksController.gameObject.SetActive(false);
            _buySkinButton.gameObject.SetActive(false);
            _watchAdButton.gameObject.SetActive(false);

            HeartsPanel.Instance.Hide();

            _isShown = false;
        }

        /// <summary>
        /// The first call opens the revive offer; a call while the offer is active closes it and
        /// shows the hearts panel instead.
        /// </summary>
        public void OfferRevive()
        {
            if (!_reviveOffer.gameObject.activeSelf)
            {
                _reviveOffer.gameObject.SetActive(true);
                _reviveOffer.Show();
                return;
            }
            else
            {
                if (_reviveOffer.gameObject.activeSelf)
                {
                    _reviveOffer.gameObject.SetActive(false);
                }
            }
            
            HeartsPanel.Instance.Show();
        }

        public void TryToActivate()
        {
            if (_testDriveCooldown > 0) _testDriveCooldown--;

            _centralButtonsContainer.SetActive(true);

            // A rewarded ad is requested in advance when none is ready, so offers that need one
            // have it later.
            if (!AdManager.Instance.IsRewardReady)
            {
                AdManager.Instance.RequestRew();
            }

            ScoreScript.Instance.GameOver();

            // A new best only counts after more than ten sessions; the share window's second
            // argument is true when the old rank index was above 3 and the new one is lower, e.g.
            // old 7 and new 2 gives true, old 3 and new 1 gives false.
            if (GameController.Instance.Points > GameController.Instance.HighscoreBeforeRound
                && Services.GameSettings.GameSessionsAmount > 10)
            {
                _isNewHighscore = true;
                var newLeaderboardRankIndex = _leaderboards.GetLeaderboardRankIndex(GameController.Instance.Points);
                var oldLeaderboardRankIndex = _leaderboards.GetLeaderboardRankIndex(GameController.Instance.HighscoreBeforeRound);
                _shareLastMomentsWindow.Show(true, oldLeaderboardRankIndex > 3 && oldLeaderboardRankIndex > newLeaderboardRankIndex);
                _centralButtonsContainer.SetActive(false);
                // Marks a rate moment that a later pass can use for the rate button once its other
                // conditions hold.
                UIController.IsGoodRateButtonMoment = true;
                // The new best counts once: the call that follows the share window goes on to the
                // leaderboard.
                GameController.Instance.HighscoreBeforeRound = GameController.Instance.Points;
                GameController.Instance.ScoreApply();
                return;
            }

            // Runs once after the share window closes: the leaderboard is shown, Show follows
            // after 0.3 seconds, and the flag is cleared so the next pass goes on to the offers.
            if (_isNewHighscore)
            {
                CoroutinesHolder.Instance.AfterSeconds(0.3f, Show);
                _leaderboards.Show(true, false);
                _leaderboardsShownCount++;
                _isNewHighscore = false;
                return;
            }

            if (!_uiController.DailyQuestsWindow.IsShown && DailyQuestsManager.AreQuestsAvailable)
            {
                // Random.Range(0, 4) returns 0 to 3, so an updated quest opens the window on one
                // pass in four.
                if (_uiController.DailyQuestsWindow.ViewModels.Any(m => m.IsUpdated) && Random.Range(0, 4) == 0)
                {
                    _uiController.DailyQuestsWindow.Show(false);
                    // After the display time, TryToActivate runs again before the window is
                    // hidden, so that pass sees the window still up, skips this branch and goes on
                    // to the offers.
                    CoroutinesHolder.AfterSeconds(ref _dailyQuestsWindowDisplayCoroutinePointer, _dailyQuestUpdatedDisplayTime, () =>
                    {
                        TryToActivate();
                        _uiController.DailyQuestsWindow.Hide(false);
                    });
                    return;
                }
            }

            CoroutinesHolder.Instance.AfterSeconds(0.3f, Show);

            // Under six sessions the round ends with the score applied and no offers.
            if (Services.GameSettings.GameSessionsAmount < 6)
            {
                GameController.Instance.ScoreApply();
                return;
            }

            if (Services.GameSettings.GameSessionsAmount > 5)
            {
                // During a test drive the only offer is for that character: the premium pack when
                // the temporary offer is current and its helmet's index in CharacterList equals
                // TestDriveCharacterId, otherwise the buy-skin button; the test drive stops once
                // its counter reaches 0.
                if (Services.GameData.Characters.IsTestDriveActive)
                {
                    var helmetIndex = System.Array.FindIndex(GameController.Instance.CharacterList, (c) => c.Id == PremiumPackManager.TempOffer.HelmetId);
                    if (PremiumPackManager.Instance.CurrentPremiumPack.Value == PremiumPackManager.TempOffer
                        && helmetIndex == Services.GameData.Characters.TestDriveCharacterId)
                    {
                        _premiumPacksController.gameObject.SetActive(true);
                    }
                    else
                    {
                        _buySkinButton.SetData(Services.GameData.Characters.TestDriveCharacterId);
                    }

                    if (GameController.Instance.TestDriveCounter == 0)
                    {
                        GameController.Instance.StopTestDrive();
                    }

                    return;
                }

                // Each integer Random.Range excludes its upper bound, so the odds are 1 in 12
                // here, 1 in 9 for follow-us, 1 in 11 for the piggy bank and 1 in 8 for each of
                // the next two.
                if (Random.Range(0, 12) == 0 && PremiumPackManager.Instance.CurrentPremiumPack.Value != null)
                {
                    _premiumPacksController.gameObject.SetActive(true);
                    return;
                }
                else if (UIController.IsGoodRateButtonMoment
                    && Services.PlayerPrefs.GetInt(GameController.PlayerCharacter.Id) > 2
                    && !Services.GameSettings.IsRateButtonPressed
                    && Services.GameSettings.GameSessionsAmount > 20)
                {
                    _rateButton.gameObject.SetActive(true);
                    UIController.IsGoodRateButtonMoment = false;
                    return;
                }
                else if (Random.Range(1, 10) == 1
                    && !Services.GameSettings.IsFollowUsPressed
                    && Services.GameSettings.GameSessionsAmount > 20
                    && _followUsShownCount < 1)
                {
                    _followUsButton.gameObject.SetActive(true);
                    _followUsShownCount += 1;
                    return;
                }
                else if (!GameController.Instance.AvailableArmors[1]
                    && !Services.GameData.Characters.IsUnlocked(GameController.Instance.CharacterList[1].Id)
                    && Random.Range(1, 12) == 1
                    && Services.GameSettings.GameSessionsAmount > 20)
                {
                    // When a test drive character is set, this branch and the next still return
                    // without showing a button.
                    if (Services.GameData.Characters.TestDriveCharacterId == 0)
                    {
                        _buyPiggyBankButton.SetData(1);
                    }

                    return;
                }
                else if (Random.Range(1, 9) == 1
                    && Services.GameSettings.GameSessionsAmount > 20)
                {
                    if (Services.GameData.Characters.TestDriveCharacterId == 0)
                    {
                        _buySkinButton.SetData(GameController.Instance.RandomNotOwnedHelmetId);
                    }

                    return;
                }
                else if (Random.Range(1, 9) == 1
                    && Services.GameData.Characters.TestDriveCharacterId == 0
                    && Services.GameSettings.NextTestDriveTime < UnbiasedTime.Instance.Now()
                    && _testDriveCooldown <= 0
                    && Services.GameData.Characters.Collected.Count > 1)
                {
                    // Asks for at most one helmet id per test drive button; buttons beyond the ids
                    // returned are hidden, and an empty list starts the cooldown and falls through
                    // to the last-moments check.
                    var idsList = GameController.Instance.GetTestDriveHelmetsIds(_testDriveButtons.Count);
                    if (idsList.Count > 0)
                    {
                        _testDriveButtonsContainer.SetActive(true);
                        for (int i = 0; i < _testDriveButtons.Count; i++)
                        {
                            if (i < idsList.Count)
                            {
                                _testDriveButtons[i].SetData(idsList[i]);
                            }
                            else
                            {
                                _testDriveButtons[i].gameObject.SetActive(false);
                            }
                        }
                        return;
                    }
                    else
                    {
                        _testDriveCooldown = 10;
                    }
                }

                if (Random.Range(1, 12) == 1
                    && Services.GameSettings.GameSessionsAmount > 15
                    && _lastMomentShownCount < 1)
                {
                    _lastMoments.Show
                      (
                        FramesRecorder.Instance.Frames,
                        FramesRecorder.Instance.FrameTime
                      );
                    // Each callback waits for the next animation on the last-moments animator to
                    // complete, chaining three of them before the object is switched off.
                    CoroutinesHolder.AfterNewAnimationComplete(_lastMoments.GetComponent<Animator>(), 1, () =>
                    {
                        CoroutinesHolder.AfterNewAnimationComplete(_lastMoments.GetComponent<Animator>(), 1, () =>
                        {
                            CoroutinesHolder.AfterNewAnimationComplete(_lastMoments.GetComponent<Animator>(), 0.9f, () =>
                            {
                                _lastMoments.gameObject.SetActive(false);
                            });
                        });
                    });
                    _lastMomentShownCount += 1;
                    return;
                } 
            }

            // Random.Range(1, 5) returns 1 to 4, so the king reward button shows whenever it is
            // full and otherwise on three passes in four.
            var isKingButtonMoment = _kingRewardButton.IsFull || UnityEngine.Random.Range(1, 5) > 1;
            _kingRewardButton.gameObject.SetActive(isKingButtonMoment);

            // The watch-ad button only joins in after more than ten sessions, when it is both full
            // and available.
            if (Services.GameSettings.GameSessionsAmount > 10
                && _watchAdButton.IsFull
                && _watchAdButton.IsAvailable)
            {
                _watchAdButton.gameObject.SetActive(true);
            }
        }

        private void ShareLastMomentsWindowOnClosed(Components.Window window)
        {
            // Closing the share window during game over resumes TryToActivate, which then takes
            // the leaderboard branch if a new best was flagged; otherwise the start menu opens.
            if (GameController.Instance.LevelController._isGameOver)
            {
                TryToActivate();
            }
            else
            {
                _uiController.ShowStartMenu();
            }
        }

        private void ShareButtonOnClick(ButtonComponent buttonComponent)
        {
            // The screen is hidden at once before the window opens; closing the window brings the
            // flow back through ShareLastMomentsWindowOnClosed.
            Hide(true);
            _shareLastMomentsWindow.Show();
        }
    }
}
