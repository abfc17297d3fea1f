/*
 * Keeps a fixed row of chest slots. Chests found during a run are routed into these slots, and
 * outside a run, taps on a slot open a chest window. Awake builds the slots once, and
 * OnEnable/OnDisable wire up slot clicks, slot state changes and the Continue button. SetNewChest
 * either puts the chest in the first empty slot at once, or pauses the game until the player picks
 * a slot to replace or presses Continue. The stored callback reports that choice and is cleared
 * after use. Every delayed hide in this class shares _hideCoroutinePointer, and the show calls
 * stop it so a pending deactivation cannot close a group that was just shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using Assets.Scripts.UI.Components;
using UnityEngine;

namespace Assets.Scripts.UI.LockedChests
{
    public class ChestPanel : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake; if there is more than one panel, the last one to wake wins.
        /// </summary>
        public static ChestPanel Instance;

        [SerializeField] private ChestWindow _chestWindow;
        [SerializeField] private ChestSlot _slotPrefab;
        [SerializeField] private int _slotsCount;
        [SerializeField] private RectTransform _content;
        [SerializeField] private GameObject _slotsGroup;
        [SerializeField] private Animator _slotsGroupAnimator;
        [SerializeField] private GameObject _noPlaceLabel;
        [SerializeField] private ButtonComponent _continueButton;

        public IEnumerable<ChestSlot> Slots => _slots;

        /// <summary>
        /// Rarity of the chest that is waiting for a slot while the game is paused; it is read when
        /// a stored chest is tapped to be replaced.
        /// </summary>
        private LockedChestRarity _encounteredChestRarity;
        /// <summary>
        /// Pending result for a SetNewChest caller that found no free slot: true when a stored
        /// chest was replaced, false on Continue. It is set to null after each use.
        /// </summary>
        private Action<bool> _callback;
        private IEnumerator _hideCoroutinePointer;
        private readonly List<ChestSlot> _slots = new List<ChestSlot>();

        private void Awake()
        {
            Instance = this;

            // Slots are created once here, so OnEnable, which runs after Awake, finds the full
            // list to subscribe to. SetParent with false keeps the prefab's local layout values
            // instead of its world position. Initialize gets the slot's index, which ChestSlot
            // uses to load its saved state.
            for (int i = 0; i < _slotsCount; i++)
            {
                var slot = Instantiate(_slotPrefab);
                slot.transform.SetParent(_content, false);
                slot.Initialize(i);
                _slots.Add(slot);
            }
        }

        private void OnEnable()
        {
            _continueButton.Click += ContinueButtonOnClick;
            foreach (var slot in _slots)
            {
                slot.Click += SlotOnClick;
                slot.State.Changed += SlotStateOnChanged;
            }
        }

        private void OnDisable()
        {
            _continueButton.Click -= ContinueButtonOnClick;
            foreach (var slot in _slots)
            {
                slot.Click -= SlotOnClick;
                slot.State.Changed -= SlotStateOnChanged;
            }
            // Resets the pause-only UI so the panel comes back without the no-place label or the
            // Continue button.
            _noPlaceLabel.SetActive(false);
            _continueButton.Hide(true);
        }

        private void SlotStateOnChanged(ChestSlot.SlotState slotState)
        {
            // Only the first slot to start unlocking while the free chest is unused uses it up.
            // All slots are then redrawn so each one recomputes whatever depends on the tutorial
            // data.
            if (slotState == ChestSlot.SlotState.UnlockInProgress && (!GameData.Tutorial.IsFreeLockedChestUsed))
            {
                GameData.Tutorial.IsFreeLockedChestUsed = true;
                foreach (var chestSlot in _slots)
                {
                    chestSlot.UpdateState();
                }
            }
        }

        private void SlotOnClick(ButtonComponent buttonComponent)
        {
            // OnEnable subscribes this handler only on ChestSlot instances, so the cast holds for
            // them.
            var slot = (ChestSlot) buttonComponent;

            // During a run, a tap counts only while the game is paused and the slot holds a chest.
            // The game resumes first, then the stored chest is replaced with the pending rarity
            // and the caller is told true.
            if (GameController.isGameStarted)
            {
                if (GameController.IsGamePaused && slot.State == ChestSlot.SlotState.Occupied)
                {
                    ContinueGame();
                    slot.SetChest(_encounteredChestRarity);
                    _callback.SafeInvoke(true);
                    _callback = null;
                }
            }
            else
            {
                // Outside a run, taps open the chest window. An occupied slot shows the slot
                // already unlocking if there is one (passing true), or else its own occupied view.
                // An unlocking slot shows its own progress (false). An unlocked chest is shown and
                // the slot is emptied so it can be refilled. Empty slots do nothing.
                switch (slot.State.Value)
                {
                    case ChestSlot.SlotState.Occupied:
                        var unlockInProgressSlot =
                            _slots.Find(s => s.State.Value == ChestSlot.SlotState.UnlockInProgress);
                        if (unlockInProgressSlot == null)
                        {
                            _chestWindow.DisplayOccupiedState(slot.Description, slot.SlotIndex);
                        }
                        else
                        {
                            _chestWindow.DisplayUnlockInProgressState(unlockInProgressSlot.Description,
                                unlockInProgressSlot.SlotIndex, true);
                        }

                        break;
                    case ChestSlot.SlotState.UnlockInProgress:
                        _chestWindow.DisplayUnlockInProgressState(slot.Description, slot.SlotIndex, false);
                        break;
                    case ChestSlot.SlotState.Unlocked:
                        _chestWindow.DisplayUnlockedState(slot.Description);
                        slot.State.Value = ChestSlot.SlotState.Empty;
                        break;
                }
            }
        }

        public void ShowChestsPanel()
        {
            // Stops a pending hide from HideChestsPanel or SetNewChest, so it can't deactivate the
            // group that was just shown.
            CoroutinesHolder.Stop(ref _hideCoroutinePointer); 
            _slotsGroup.SetActive(true);
            _slotsGroupAnimator.Play("Appearance");
        }

        public void HideChestsPanel()
        {
            _slotsGroupAnimator.Play("Hide");
            // The group stays active for 1 s so the Hide animation can play before it is
            // deactivated.
            CoroutinesHolder.AfterSeconds(ref _hideCoroutinePointer, 1f, () => _slotsGroup.SetActive(false));
        }

        public void SetNewChest(LockedChestRarity rarity, Action<bool> callback)
        {
            CoroutinesHolder.Stop(ref _hideCoroutinePointer);
            _slotsGroup.SetActive(true);
            _slotsGroupAnimator.Play("InGameAppearance");
            // The first empty slot in creation order, which is the lowest index; null when every
            // slot is filled.
            var slot = _slots.Find(s => s.State == ChestSlot.SlotState.Empty);

            // With no free slot the run pauses: a tap on a stored chest replaces it with this one,
            // Continue leaves it, and the caller is told which. The hide below waits on scaled
            // time, so it holds until then and ContinueGame replaces it.
            if (slot == null)
            {
                _noPlaceLabel.SetActive(true);
                _encounteredChestRarity = rarity;
                _callback = callback;
                Time.timeScale = 0f;
                GameController.IsGamePaused = true;
                _continueButton.Show();
                // Slots are redrawn after the pause flag is set, so occupied ones show the
                // "Replace" title instead of "Unlock".
                foreach (var chestSlot in _slots)
                {
                    chestSlot.UpdateState();
                }
                CoroutinesHolder.AfterSeconds(ref _hideCoroutinePointer, .5f, () =>
                {
                    _slotsGroupAnimator.Play("InGameHide");
                    CoroutinesHolder.AfterSeconds(ref _hideCoroutinePointer, 1f, () =>
                    {
                        _slotsGroup.SetActive(false);
                        _noPlaceLabel.SetActive(false);
                    });
                });
            }
            else
            {
                // Storing a chest clears any callback left from an earlier pause, and the caller
                // is told true before the chest is written to the slot.
                _callback = null;
                callback.SafeInvoke(true);
                slot.SetChest(rarity);
                // Example: the group plays its hide animation after 1.5 s and is deactivated 1 s
                // later, 2.5 s after the chest arrived.
                CoroutinesHolder.AfterSeconds(ref _hideCoroutinePointer, 1.5f, () =>
                {
                    _slotsGroupAnimator.Play("InGameHide");
                    CoroutinesHolder.AfterSeconds(ref _hideCoroutinePointer, 1f, () => _slotsGroup.SetActive(false));
                });
            }
        }

        /// <summary>
        /// Undoes the pause from SetNewChest for both outcomes. Slots are redrawn with IsGamePaused
        /// false so their titles revert, and the group is deactivated 2.5 s after the InGameHide
        /// animation starts.
        /// </summary>
        private void ContinueGame()
        {
            Time.timeScale = 1f;
            GameController.IsGamePaused = false;
            _slotsGroupAnimator.Play("InGameHide");
            _noPlaceLabel.SetActive(false);
            _continueButton.Hide(true);
            foreach (var chestSlot in _slots)
            {
                chestSlot.UpdateState();
            }

            CoroutinesHolder.AfterSeconds(ref _hideCoroutinePointer, 2.5f, () => _slotsGroup.SetActive(false));
        }

        private void ContinueButtonOnClick(ButtonComponent buttonComponent)
        {
            ContinueGame();
            // Continue leaves the slots unchanged, so the caller gets false.
            _callback.SafeInvoke(false);
            _callback = null;
        }
    }
}
