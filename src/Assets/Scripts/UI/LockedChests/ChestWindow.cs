/*
 * Shows the window for one locked-chest slot in three states: occupied (start unlocking for coins,
 * or free during the tutorial, or discard), unlock in progress (countdown with a paid finish-now),
 * and unlocked (helmet reward with flying stars). Each Display method stores the slot index and
 * description, activates the window at once and reveals its parts through timed CoroutinesHolder
 * callbacks. The buttons write the slot's saved state and unlock deadline in
 * GameData.LockedChests. Hide is the shared reset between states. It clears every widget, stops
 * pending star batches, pays out unarrived stars and deactivates the object, which unhooks the
 * handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Extentions;
using Assets.Scripts.Localization;
using Assets.Scripts.PushNotificationsSystem;
using Assets.Scripts.Services;
using Assets.Scripts.Tutorial;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Effects;
using Assets.Scripts.UI.Windows.RewardWindows;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.LockedChests
{
    public class ChestWindow : MonoBehaviour
    {
        [SerializeField] private AcceptChestRemindWindow _remindWindow;
        [SerializeField] private TextLocalizator _mainTitle;
        [SerializeField] private TextMeshProUGUI _yourRewardTitle;
        [SerializeField] private ResourceLabel _starsRewardLabel;
        [SerializeField] private HelmetView _rewardHelmetView;
        [SerializeField] private Image _chest;
        [SerializeField] private HelmetsRow _helmetsRow;
        [SerializeField] private RectTransform _starsSpawnRect;
        [SerializeField] private ButtonComponent _unlockButton;
        [SerializeField] private ButtonComponent _closeButton;
        [SerializeField] private ButtonComponent _equipButton;
        [SerializeField] private ButtonComponent _discardButton;
        [SerializeField] private GameObject _hint;
        [SerializeField] private TextMeshProUGUI _starsCountLabel;
        [SerializeField] private GameObject _unlockPriceContainer;
        [SerializeField] private TextMeshProUGUI _unlockPrice;
        [SerializeField] private TextMeshProUGUI _unlockTime;
        [SerializeField] private GameObject _timeToUnlockContainer;
        [SerializeField] private LockedChestUnlockProgress _progress;
        [SerializeField] private ButtonComponent _finishNowButton;
        [SerializeField] private GameObject _onlyOneHintContainer;

        /// <summary>
        /// Seconds after DisplayUnlockedState starts before the first star batch appears. The
        /// helmet delay times the reward view, and the exchange delay times the second batch given
        /// for a helmet already collected.
        /// </summary>
        [SerializeField] private float _starsSpawnDelay;
        [SerializeField] private float _helmetSpawnDelay;
        [SerializeField] private float _helmetExcchangeDelay;

        /// <summary>
        /// Chest shown by the last Display call. Delayed callbacks read this field when they run,
        /// so a newer Display call changes what older pending callbacks show.
        /// </summary>
        private LockedChestDescription _description;
        /// <summary>
        /// Star elements spawned but not yet arrived. Hide credits their amounts to the saved stars
        /// and destroys them.
        /// </summary>
        private readonly List<ResourceElement> _spawnedResourceElements = new List<ResourceElement>();
        /// <summary>
        /// Handles of pending star-batch coroutines, passed by ref so Hide can stop a batch that
        /// has not appeared yet.
        /// </summary>
        private IEnumerator _firstResourcesBatchPointer;
        private IEnumerator _secondResourcesBatchPointer;
        /// <summary>
        /// Slot whose saved state and unlock deadline the buttons write.
        /// </summary>
        private int _slotIndex;

        private void OnEnable ()
        {
            _unlockButton.Click += UnlockButtonOnClick;
            _closeButton.Click += CloseButtonOnClick;

            _equipButton.Click += EquipButtonOnClick;
            _finishNowButton.Click += FinishNowButtonOnClick;
            _discardButton.Click += DiscardButtonOnClick;
        }

        /// <summary>
        /// Hide deactivates the object, so this runs on every Hide. Dropping Finished here keeps a
        /// hidden window from reacting when a countdown later ends.
        /// </summary>
        private void OnDisable ()
        {
            _unlockButton.Click -= UnlockButtonOnClick;
            _closeButton.Click -= CloseButtonOnClick;

            _equipButton.Click -= EquipButtonOnClick;
            _finishNowButton.Click -= FinishNowButtonOnClick;
            _discardButton.Click -= DiscardButtonOnClick;

            _progress.Finished -= ProgressOnFinished;
        }

        /// <summary>
        /// Discarding empties the slot without any reward.
        /// </summary>
        private void DiscardButtonOnClick(ButtonComponent buttonComponent)
        {
            Hide();
            GameData.LockedChests.GetChestSlotState(_slotIndex).Value = ChestSlot.SlotState.Empty;
        }

        /// <summary>
        /// Reached when the countdown ends or when the player pays to finish. Unsubscribing first
        /// stops a later countdown end from running this again. Hide clears the in-progress widgets
        /// before the same description is shown as an opened chest.
        /// </summary>
        private void ProgressOnFinished()
        {
            _progress.Finished -= ProgressOnFinished;
            GameData.LockedChests.GetChestSlotState(_slotIndex).Value = ChestSlot.SlotState.Empty;
            Hide();
            DisplayUnlockedState(_description);
        }

        /// <summary>
        /// The price comes from the countdown, one crown per started ten minutes left, so 1,250 s
        /// left costs 3. With too few crowns the shortage screen opens and nothing changes.
        /// </summary>
        private void FinishNowButtonOnClick(ButtonComponent buttonComponent)
        {
            if (_progress.Price > GameData.Resources.Crowns.Value)
            {
                MonoSingleton<NotEnoughCrownsScreen>.Instance.Appear(ResourceType.Crowns);
                return;
            }

            GameData.Resources.Crowns.Value -= _progress.Price;
            ProgressOnFinished();
            // The chest is opened early, so the pending ready notification is cancelled.
            MonoSingleton<PushNotifications>.Instance.CancelNotification(PushNotificationId.LockedChestUnlocked);
        }

        /// <summary>
        /// While the tutorial grants a free unlock, no coins are checked or taken.
        /// </summary>
        private void UnlockButtonOnClick(ButtonComponent buttonComponent)
        {
            if (!GameData.Tutorial.IsFreeUnlockAvailable(_description.Type))
            {
                if (_description.UnlockPrice > GameData.Resources.Coins.Value)
                {
                    MonoSingleton<NotEnoughCrownsScreen>.Instance.Appear(ResourceType.Coins);
                    return;
                }

                GameData.Resources.Coins.Value -= _description.UnlockPrice;
                // Keeps the controller's coin copy equal to the saved value.
                GameController.Coins = GameData.Resources.Coins.Value;
            }

            // The deadline is stored as an absolute time. DisplayUnlockInProgressState later
            // rebuilds the countdown from it.
            GameData.LockedChests.SetUnlockDateTime(_slotIndex,
                UnbiasedTime.Instance.Now().AddSeconds(_description.UnlockTime));
            GameData.LockedChests.GetChestSlotState(_slotIndex).Value = ChestSlot.SlotState.UnlockInProgress;
            Hide();

            // Tutorial chests get no reminder. Other chests get a scheduled notification when
            // notifications are on. Otherwise a chest that is not Common opens the remind window,
            // unless the player chose not to be asked.
            if (_description.Type != LockedChestRarity.Tutorial)
            {
                if (MonoSingleton<PushNotifications>.Instance.AreNotificationsEnabled)
                {
                    MonoSingleton<PushNotifications>.Instance.ScheduleLockedChestNotification(_slotIndex);
                }
                else if (!GameSettings.DontAskForNotification && _description.Type != LockedChestRarity.Common)
                {
                    _remindWindow.SlotIndex = _slotIndex;
                    _remindWindow.Show();
                }
            }
        }

        private void CloseButtonOnClick(ButtonComponent buttonComponent)
        {
            Hide();
        }

        private void EquipButtonOnClick(ButtonComponent buttonComponent)
        {
            MonoSingleton<GameController>.Instance.ItemsManager.EquipLast();
            Hide();
            MonoSingleton<GameController>.Instance.SetHero();
        }

        /// <summary>
        /// Reveals the locked chest in steps: the sprite at 0.1 s, the details at 0.4 s and the
        /// buttons at 0.5 s. The object is activated at once, so the window opens empty and fills
        /// in.
        /// </summary>
        public void DisplayOccupiedState(LockedChestDescription description, int slotIndex)
        {
            _slotIndex = slotIndex;
            _description = description;
            MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(0.1f, () =>
            {
                _chest.sprite = _description.ChestSprite;
                _chest.gameObject.SetActive(true);
            });
            MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(0.4f, () =>
            {
                _mainTitle.SetLocalizationKey(_description.Title);
                _mainTitle.gameObject.SetActive(true);
                _hint.SetActive(true);
                _starsCountLabel.text = _description.StarsCount.ToString();
                _helmetsRow.SetCharacters(_description.Helmets);
                _helmetsRow.Show();
                // The price row is hidden while the tutorial grants a free unlock.
                _unlockPriceContainer.SetActive(!GameData.Tutorial.IsFreeUnlockAvailable(_description.Type));
                _unlockPrice.text = _description.UnlockPrice.ToString();
                var time = TimeSpan.FromSeconds(_description.UnlockTime);
                // An hour or more shows hours and minutes, otherwise minutes and seconds. For example
                // 5400 s gives "1 h. 30 m." and 90 s gives "1 m. 30 s.". Whole days are dropped.
                _unlockTime.text = time.TotalMinutes >= 60
                    ? $"{time.Hours} {LocalizationText.GetText("h. ")} {time.Minutes} {LocalizationText.GetText("m. ")}"
                    : $"{time.Minutes} {LocalizationText.GetText("m. ")} {time.Seconds} {LocalizationText.GetText("s. ")}";
                _timeToUnlockContainer.SetActive(true);
            });

            MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(0.5f, () =>
            {
                _unlockButton.Show();
                _discardButton.Show();
                _closeButton.Show();
            });
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Uses the same staged reveal as the occupied state, with a countdown in place of the
        /// price. The flag shows the only-one hint.
        /// </summary>
        public void DisplayUnlockInProgressState(LockedChestDescription description, int slotIndex,
            bool displayOnlyOneChestLabel = false)
        {
            _slotIndex = slotIndex;
            _description = description;
            MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(0.1f, () =>
            {
                _chest.sprite = _description.ChestSprite;
                _chest.gameObject.SetActive(true);
            });
            MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(0.4f, () =>
            {
                _mainTitle.SetLocalizationKey(_description.Title);
                _mainTitle.gameObject.SetActive(true);
                _hint.SetActive(true);
                _starsCountLabel.text = _description.StarsCount.ToString();
                _helmetsRow.SetCharacters(_description.Helmets);
                _helmetsRow.Show();
                _progress.gameObject.SetActive(true);
                _progress.Activate(GameData.LockedChests.GetUnlockDateTime(_slotIndex), description.UnlockTime);
                _onlyOneHintContainer.gameObject.SetActive(displayOnlyOneChestLabel);
            });

            MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(0.5f, () =>
            {
                _finishNowButton.Show();
                _closeButton.Show();
            });
            // Subscribed now, 0.4 s before Activate runs, so a deadline that has already passed
            // still reaches ProgressOnFinished.
            _progress.Finished += ProgressOnFinished;
            gameObject.SetActive(true);
        }

        public void DisplayUnlockedState(LockedChestDescription description)
        {
            _description = description;
            // Tutorial chests prefer a helmet the player lacks; other chests pick any helmet from
            // the list.
            var helmet = _description.Type == LockedChestRarity.Tutorial
                ? _description.TryGetNewHelmet()
                : _description.GetRandomHelmet();

            // Finds the helmet's position in the controller's character list by reference. If it
            // is absent, the index stays 0.
            var index = 0;
            for (var i = 0; i < MonoSingleton<GameController>.Instance.CharacterList.Length; ++i)
            {
                if (helmet == MonoSingleton<GameController>.Instance.CharacterList[i])
                {
                    index = i;
                    break;
                }
            }

            // Read before GiveArmor, so the rest of the method knows whether the helmet was new
            // before the reward.
            var isNewHelmet = !GameData.Characters.Collected.Contains(helmet.Id);
            if (isNewHelmet)
            {
                MonoSingleton<GameController>.Instance.ItemsManager.GiveArmor(index, false, "LockedChest");
            }

            _rewardHelmetView.SetCharacter(helmet, true);
            _yourRewardTitle.gameObject.SetActive(true);
            _starsRewardLabel.gameObject.SetActive(true);
            MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(0.1f, () =>
            {
                _chest.sprite = _description.ChestSprite;
                _chest.gameObject.SetActive(true);
            });

            MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(0.5f,
                () => { _chest.GetComponent<Animator>().Play(_description.OpenAnimation); });
            // Every opening pays this first batch of StarsCount stars.
            SpawnResourcesWithDelay(_starsSpawnDelay, ref _firstResourcesBatchPointer);

            MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(_helmetSpawnDelay, () =>
            {
                _rewardHelmetView.Show();
                _closeButton.Show();

                // Equip is offered only for a new helmet, and not during the Helmets tutorial
                // stage.
                if (isNewHelmet)
                {
                    if (GameData.TutorialStage != TutorialStage.Helmets)
                    {
                        _equipButton.Show();
                    }

                    UiAudioManager.UiAudioInstance.PlayNewHelmSound();
                }
                else
                {
                    _equipButton.Hide(true);
                }

                UiAudioManager.UiAudioInstance.PlayOpenChestSound();
            });

            // A helmet already owned is exchanged for a second batch, so a duplicate pays twice
            // StarsCount stars.
            if (!isNewHelmet)
            {
                SpawnResourcesWithDelay(_helmetExcchangeDelay, ref _secondResourcesBatchPointer);
            }

            gameObject.SetActive(true);
        }

        /// <summary>
        /// Spawns the star elements now, inactive and tracked. After the delay it shows them, hides
        /// the helmet view and listens for each arrival. The pointer receives the coroutine handle
        /// so Hide can stop it first.
        /// </summary>
        private void SpawnResourcesWithDelay(float delay, ref IEnumerator pointer)
        {
            var resourceElements =
                ResourcesSpawner.SpawnResourceElements(ResourceType.Stars, _description.StarsCount, 1, _starsSpawnRect);
            foreach (var element in resourceElements)
            {
                _spawnedResourceElements.Add(element);
                element.gameObject.SetActive(false);
            }

            CoroutinesHolder.AfterSeconds(ref pointer, delay, () =>
            {
                UiAudioManager.UiAudioInstance.PlayKingChest();
                _rewardHelmetView.Hide(false);

                foreach (var element in resourceElements)
                {
                    element.gameObject.SetActive(true);
                    element.Arrived += ResourceElementOnArrived;
                }
            });
        }

        /// <summary>
        /// Each arrival counts once: the handler unsubscribes itself, untracks the element and adds
        /// its amount to the reward label.
        /// </summary>
        private void ResourceElementOnArrived(ResourceElement resourceElement, int amount)
        {
            resourceElement.Arrived -= ResourceElementOnArrived;
            _spawnedResourceElements.Remove(resourceElement);
            _starsRewardLabel.Value += amount;
        }

        public void Hide()
        {
            _helmetsRow.Hide();
            _chest.gameObject.SetActive(false);
            _timeToUnlockContainer.SetActive(false);
            _hint.SetActive(false);
            _progress.gameObject.SetActive(false);
            _finishNowButton.Hide();
            _unlockButton.Hide();
            _discardButton.Hide();
            _closeButton.Hide();
            _mainTitle.gameObject.SetActive(false);
            _equipButton.Hide();
            _yourRewardTitle.gameObject.SetActive(false);
            _starsRewardLabel.gameObject.SetActive(false);
            _rewardHelmetView.Hide();
            _rewardHelmetView.gameObject.SetActive(false);
            _onlyOneHintContainer.gameObject.SetActive(false);
            // Clears the shown reward so the next opening counts from zero.
            _starsRewardLabel.Value = 0;

            // Pending batches are stopped first so they cannot activate the elements destroyed
            // below.
            CoroutinesHolder.Stop(ref _firstResourcesBatchPointer);
            CoroutinesHolder.Stop(ref _secondResourcesBatchPointer);

            // Stars still in flight or never shown go straight into the saved total, so closing
            // early loses none. For example, four unarrived elements of amount 1 add 4.
            foreach (var element in _spawnedResourceElements)
            {
                element.Arrived -= ResourceElementOnArrived;
                GameData.Resources.Stars.Value += element.ResourceAmount;
                Destroy(element.gameObject);
            }

            _spawnedResourceElements.Clear();
            UiAudioManager.UiAudioInstance.PlayWindowDisappear();

            // Deactivating runs OnDisable, which unhooks the buttons and the countdown.
            gameObject.SetActive(false);
        }
    }
}
