/*
 * A single tappable slot that mirrors one saved chest slot. Its state is an observable loaded from
 * GameData by index, and each change made while the slot is enabled redraws it through
 * UpdateState. SetChest writes a new rarity and spawn time to the save data and moves the slot to
 * Occupied. Once an unlock is running, the progress widget's Finished event moves the slot to
 * Unlocked. Each state turns on a matching background and set of labels, and the Occupied view
 * reveals the chest after a short flash.
 */
using System;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using Assets.Scripts.UI.Components;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.LockedChests
{
    public class ChestSlot : ButtonComponent
    {
        [SerializeField] private GameObject[] _backgrounds;
        [SerializeField] private TextLocalizator _occupiedTitle;
        [SerializeField] private TextMeshProUGUI _unlockPrice;
        [SerializeField] private Image _chest;
        [SerializeField] private GameObject _gear;
        [SerializeField] private GameObject _flash;
        [SerializeField] private LockedChestUnlockProgress _progress;
        [SerializeField] private GameObject _instantUnlockPrice;
        [SerializeField] private GameObject _freeUnlockLabel;

        /// <summary>
        /// Loaded by Initialize from GameData, so it is unassigned until then.
        /// </summary>
        public Observable<SlotState> State { get; private set; }
        /// <summary>
        /// Set only for slots that are not empty; after the slot is emptied, it still holds the
        /// previous chest.
        /// </summary>
        public LockedChestDescription Description { get; private set; }
        public int SlotIndex { get; private set; }

        /// <summary>
        /// True from SetChest until the next UpdateState resets it. The Occupied flash callback
        /// reads it 0.2 s later to decide whether to play the Appearance animation.
        /// </summary>
        private bool _isInitialSlotAppearance;

        private void OnEnable()
        {
            State.Changed += StateOnChanged;
            _progress.Finished += ProgressOnFinished;
            // Redraws once on enable, because changes made while disabled reached no handler here.
            StateOnChanged(State);
        }

        private void OnDisable()
        {
            State.Changed -= StateOnChanged;
            _progress.Finished -= ProgressOnFinished;
        }

        /// <summary>
        /// Runs when the unlock timer ends; the state change then redraws the slot through
        /// StateOnChanged.
        /// </summary>
        private void ProgressOnFinished()
        {
            PlayFlash();
            State.Value = SlotState.Unlocked;
        }

        public void UpdateState()
        {
            // Backgrounds are indexed by the enum value: for UnlockInProgress (2), only
            // _backgrounds[2] is active. A state with no matching entry leaves every background
            // off.
            for (int i = 0; i < _backgrounds.Length; i++)
            {
                var background = _backgrounds[i];
                background.SetActive(i == (int) State.Value);
            }

            switch (State.Value)
            {
                case SlotState.Empty:
                    _progress.gameObject.SetActive(false);
                    _chest.gameObject.SetActive(false);
                    _unlockPrice.gameObject.SetActive(false);
                    _freeUnlockLabel.gameObject.SetActive(false);
                    _instantUnlockPrice.SetActive(false);
                    _gear.SetActive(false);
                    IsInteractable = false;
                    break;
                case SlotState.Occupied:
                    // The sprite and the chest object are set only when the 0.2 s flash ends, so
                    // the chest appears as the flash finishes.
                    PlayFlash(() =>
                    {
                        _chest.sprite = Description.ChestSprite;
                        _chest.gameObject.SetActive(true);
                        if (_isInitialSlotAppearance)
                        {
                            _chest.GetComponent<Animator>().Play("Appearance");
                        }
                    });
                    IsInteractable = true;
                    _progress.gameObject.SetActive(false);
                    // The price shows only outside a run and when no free unlock applies to this
                    // chest type; the free label shows whenever one does.
                    _unlockPrice.gameObject.SetActive(!GameController.isGameStarted && !GameData.Tutorial.IsFreeUnlockAvailable(Description.Type));
                    _freeUnlockLabel.gameObject.SetActive(GameData.Tutorial.IsFreeUnlockAvailable(Description.Type));
                    _instantUnlockPrice.SetActive(false);
                    _gear.SetActive(false);
                    // The title is visible outside a run or while paused; the paused key asks the
                    // player to replace, the other asks them to unlock.
                    _occupiedTitle.gameObject.SetActive(GameController.IsGamePaused || !GameController.isGameStarted);
                    _occupiedTitle.SetLocalizationKey(GameController.IsGamePaused ? "Replace" : "Unlock");
                    _unlockPrice.text = Description.UnlockPrice.ToString();
                    break;
                case SlotState.UnlockInProgress:
                    IsInteractable = true;
                    _progress.gameObject.SetActive(true);
                    _chest.gameObject.SetActive(true);
                    _unlockPrice.gameObject.SetActive(false);
                    _freeUnlockLabel.gameObject.SetActive(false);
                    _instantUnlockPrice.SetActive(true);
                    _gear.SetActive(true);
                    // Progress is driven by the stored unlock time for this slot index and the
                    // chest's unlock duration.
                    _progress.Activate(GameData.LockedChests.GetUnlockDateTime(SlotIndex), Description.UnlockTime);
                    break;
                case SlotState.Unlocked:
                    IsInteractable = true;
                    _progress.gameObject.SetActive(false);
                    _chest.gameObject.SetActive(true);
                    _unlockPrice.gameObject.SetActive(false);
                    _freeUnlockLabel.gameObject.SetActive(false);
                    _instantUnlockPrice.SetActive(false);
                    _gear.SetActive(false);
                    break;
            }

            _isInitialSlotAppearance = false;
        }

        private void StateOnChanged(SlotState slotState)
        {
            UpdateState();
        }

        public void Initialize(int slotIndex)
        {
            SlotIndex = slotIndex;
            // State comes from the save data by index, and a slot that is not empty also loads the
            // description of its stored rarity so the sprite can be set.
            State = GameData.LockedChests.GetChestSlotState(slotIndex);
            if (State != SlotState.Empty)
            {
                Description =
                    LockedChestsDescriptions.Instance[GameData.LockedChests.GetLockedChestRarityBySlotIndex(slotIndex)];
                _chest.sprite = Description.ChestSprite;
            }

            // OnEnable reads State and _progress, so State has to be assigned before the slot is
            // first enabled; that is why SetActive(true) comes last.
            StateOnChanged(State);
            gameObject.SetActive(true);
        }

        public void SetChest(LockedChestRarity rarity)
        {
            // Save data and Description are updated before State.Value, because the Occupied
            // redraw reads Description for the sprite, price and labels.
            GameData.LockedChests.SetPreviousSpawnDateTime(rarity, UnbiasedTime.Instance.Now());
            GameData.LockedChests.SetLockedChestRarityBySlotIndex(SlotIndex, rarity);
            Description = LockedChestsDescriptions.Instance[rarity];
            State.Value = SlotState.Occupied;
            // The title and flag are set after the state assignment. The short title replaces the
            // key UpdateState chose, and the flag lets the flash callback play the Appearance
            // animation.
            _occupiedTitle.gameObject.SetActive(true);
            _occupiedTitle.SetLocalizationKey(Description.TitleShort);
            _isInitialSlotAppearance = true;
            UiAudioManager.UiAudioInstance.PlayOpenChestSound();
        }

        private void PlayFlash(Action afterFlashFinishedCallback = null)
        {
            _flash.SetActive(true);
            // The flash object is deactivated and the callback run 0.2 s later through the shared
            // coroutine holder.
            _flash.GetComponent<Animator>().Play("Flash");

            MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(0.2f, () =>
            {
                _flash.SetActive(false);
                afterFlashFinishedCallback.SafeInvoke();
            });
        }

        /// <summary>
        /// Values 0–3 also serve as indexes into _backgrounds in UpdateState, so reordering them
        /// changes which background shows.
        /// </summary>
        public enum SlotState
        {
            Empty,
            Occupied,
            UnlockInProgress,
            Unlocked,
            // Other names for Empty: a slot never used, and a slot whose chest was opened.
            Vacant = Empty,
            Opened = Empty
        }
    }
}
