/*
 * Runs a staged tutorial over existing UI. GameData.TutorialStage stores the current step.
 * LaunchTutorial reads that stage, or from None picks the next tutorial whose conditions hold, and
 * arms the step: it shows the _blocker overlay, moves the target control under _content and
 * attaches a click handler. Each handler detaches itself, puts the control back, and either arms
 * the next control directly or saves a new stage and calls LaunchTutorial again. Controls that
 * must stay in their own container are paired with a cloned placeholder, and Update copies the
 * placeholder's position onto the real control every frame while any pair exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.DailyQuests;
using Assets.Scripts.DailyQuests.Models;
using Assets.Scripts.Extentions;
using Assets.Scripts.Game;
using Assets.Scripts.Services;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.LockedChests;
using Assets.Scripts.UI.Windows.RewardWindows;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace Assets.Scripts.Tutorial
{
    /// <summary>
    /// Holds every tutorial path in one component. The highlight and placeholder bookkeeping is
    /// shared, and handlers undo it with RemoveObjectHighlight and StopFakingPosition when their
    /// step is done.
    /// </summary>
    public class TutorialController : MonoBehaviour
    {
        /// <summary>
        /// Overlay shown while a step waits for a specific tap. Several steps freeze its Animator
        /// or restart its fade-in, and IsBlocker lets a tap on the bare overlay be told apart from
        /// a tap on a highlighted control.
        /// </summary>
        [SerializeField] private DisplayableComponent _blocker;
        /// <summary>
        /// Container for highlighted controls. HighlightObject moves targets in here and
        /// RemoveObjectHighlight moves them back.
        /// </summary>
        [SerializeField] private Transform _content;

        [Header("LockedChests")]
        [SerializeField] private ChestWindow _chestWindow;
        /// <summary>
        /// Its Slots are scanned to choose between the locked-chest and shop tutorials and to find
        /// the tutorial chest slot to highlight.
        /// </summary>
        [SerializeField] private ChestPanel _chestPanel;
        [SerializeField] private Button _unlockChestButton;
        [SerializeField] private Button _closeChestWindowButton;

        [Header("Shop")]
        [SerializeField] private DisplayableComponent _shopBlocker;
        [SerializeField] private Button _shopButton;
        [SerializeField] private ScrollRect _shopScrollRect;
        [SerializeField] private KingRewardButton _kingRewardButton;
        [SerializeField] private Button _rewardWindowCloseButton;
        [SerializeField] private Button _shopCloseButton; 

        [Header("Helmets")]
        [SerializeField] private Button _helmetsButton;
        [SerializeField] private ScrollRect _helmetsScrollRect;
        [SerializeField] private Animator _helmetsScreenAnimator;
        [SerializeField] private Button _buyHelmetButton;
        [SerializeField] private Button _useHelmetButton;
        [SerializeField] private Button _closeHelmetsScreenButton;
        /// <summary>
        /// Set inside the delayed callback of LevelControllerOnZoomedIn and read by
        /// OnHelmetSelected and UseHelmetButtonOnClick, so it is null until that callback has run.
        /// </summary>
        private Button _highlightedHelmetButton;

        [Header("Quests")]
        [SerializeField] private Button _openQuestsWindowButton;
        /// <summary>
        /// Hint panel for the quests step. It is activated either directly from LaunchTutorial or
        /// after the open-window button is tapped, and deactivated when its accept button is
        /// tapped.
        /// </summary>
        [SerializeField] private GameObject _questsHintContainer;
        [SerializeField] private Button _questsHintAcceptButton;
        [SerializeField] private Button _takeQuestRewardButton;
        [SerializeField] private Button _closeQuestsRewardWindowButton;

        [Header("Tower")]
        [SerializeField] private Button _openTowerScreenButton;
        [SerializeField] private Button _buildTowerLevelButton;
        [SerializeField] private TextMeshProUGUI _tapToStart;
        [SerializeField] private GameObject _getFreeSpellContainer;
        [SerializeField] private Button _getFreeSpellButton;
        [SerializeField] private Button _closeTowerScreenButton;

        [Header("Revive")]
        [SerializeField] private Button _openHeartsPanelButton;
        [SerializeField] private GameObject _openHeartsPanelArrow;
        [SerializeField] private Button _getFreeHeartsButton;
        /// <summary>
        /// A second Button wired to the same GetFreeHeartsButtonOnClick handler as
        /// _getFreeHeartsButton, so a tap on either control finishes the step.
        /// </summary>
        [SerializeField] private Button _getFreeHeartsButtonImage;
        [SerializeField] private GameObject _buyFreeHeartsButtonArrow;
        [SerializeField] private Button _useHeartButton;

        /// <summary>
        /// Original parent and sibling index of each highlighted transform, recorded on its first
        /// highlight. Entries are kept after a restore, so every later restore of the same
        /// transform uses the first-recorded parent and index.
        /// </summary>
        private readonly Dictionary<Transform, PreviousParentInfo> _previousParentInfos = new Dictionary<Transform, PreviousParentInfo>();
        /// <summary>
        /// Maps each real control being pinned to its cloned placeholder. Update does work only
        /// while this has entries.
        /// </summary>
        private readonly Dictionary<GameObject, GameObject> _phantomButtons = new Dictionary<GameObject, GameObject>();

        /// <summary>
        /// Compares the touched object with the overlay's own GameObject.
        /// InputManagerOnTouchReceived uses it to accept only taps on the bare overlay.
        /// </summary>
        public bool IsBlocker(GameObject obj)
        {
            return _blocker.gameObject == obj;
        }

        /// <summary>
        /// Copies each placeholder's world position onto its real control every frame, so a control
        /// moved under _content follows wherever its placeholder sits. When no pairs remain the
        /// component disables itself; FakeGameObjectPosition turns it back on.
        /// </summary>
        private void Update()
        {
            if (_phantomButtons.Count > 0)
            {
                foreach (var phantomButton in _phantomButtons)
                {
                    phantomButton.Key.transform.position = phantomButton.Value.transform.position;
                }
            }
            else
            {
                enabled = false;
            }
        }

        /// <summary>
        /// TowerWatchNewSpell has no case in LaunchTutorial's switch. If the controller is
        /// destroyed before the tap that ends that step, the saved stage is moved on to
        /// TowerGetFreeSpell, so the next launch re-arms the free-spell step.
        /// </summary>
        private void OnDestroy()
        {
            if (GameData.TutorialStage == TutorialStage.TowerWatchNewSpell)
            {
                GameData.TutorialStage = TutorialStage.TowerGetFreeSpell;
            }
        }

        /// <summary>
        /// Entry point for arming a step and is also called again by several handlers. Nothing
        /// happens until at least one game session has been played. From None or KingsShopComplete
        /// it tests the tutorials in a fixed order, saves the first match and jumps into that
        /// stage's case in the same call. The other listed stages re-arm their step, most only
        /// while the start menu is shown; otherwise the stage stays saved and a later call resumes
        /// it.
        /// </summary>
        public void LaunchTutorial()
        {
            if (GameSettings.GameSessionsAmount.Value >= 1)
            {
                // A saved Quests stage is reset to None when no quests are available, so the
                // selection below chooses another tutorial instead of arming the quests overlay.
                if (GameData.TutorialStage == TutorialStage.Quests && !DailyQuestsManager.AreQuestsAvailable)
                {
                    Debug.LogError("PREVENTING BLOCKING SCREEN FOR TUTORIAL (QUESTS)");
                    GameData.TutorialStage = TutorialStage.None;
                }

                switch (GameData.TutorialStage)
                {
                    // Checks run in this order: tutorial locked chest, king shop, quests, tower,
                    // revive. The shop test is a separate if that jumps away when it matches. The
                    // last three form an else-if chain, so only the first of them that matches is
                    // started.
                    case TutorialStage.None:
                    case TutorialStage.KingsShopComplete:
                        // Example: one gathered tutorial-rarity chest with IsFreeLockedChestUsed
                        // false starts the locked-chest tutorial; with zero such chests the other
                        // checks run.
                        if (GameData.LockedChests.GetGatheredLockedChestsCountByRarity(LockedChestRarity.Tutorial) > 0 && !GameData.Tutorial.IsFreeLockedChestUsed)
                        {
                            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("LockedChests_Tutorial_Started");
                            GameData.TutorialStage = TutorialStage.LockedChestSlots;
                            goto case TutorialStage.LockedChestSlots;
                        }
                        else
                        {
                            // The shop tutorial needs a king chests setting of None and at least
                            // one occupied slot that holds a non-tutorial chest.
                            if ((KingChestDescription.KingChestsAmount)GameSettings.KingChestsAmount.Value == KingChestDescription.KingChestsAmount.None && _chestPanel.Slots.Any(s => s.State.Value == ChestSlot.SlotState.Occupied && s.Description.Type != LockedChestRarity.Tutorial))
                            {
                                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Shop_Tutorial_Started");
                                GameData.TutorialStage = TutorialStage.KingsShop;
                                goto case TutorialStage.KingsShop;
                            }

                            if (DailyQuestsManager.AreQuestsAvailable && !GameData.IsQuestsTutorialComplete)
                            {
                                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Quests_Tutorial_Started");
                                GameData.TutorialStage = TutorialStage.Quests;
                                goto case TutorialStage.Quests;
                            }
                            else if (GameSettings.GameSessionsAmount.Value >= GameSettings.TowerUnlockRound && GameData.Tower.CurrentLevel == 0 && GameData.Resources.Stars >= GameData.Tower.LevelPrice(0))
                            {
                                // Tower requires enough sessions, a tower still at level 0 and
                                // enough stars for level 0. For example, with a level-0 price of
                                // 10, holding 9 stars skips on to the revive check.
                                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Tower_Tutorial_Started");
                                GameData.TutorialStage = TutorialStage.Tower;
                                goto case TutorialStage.Tower;
                            }
                            else if (GameSettings.GameSessionsAmount.Value >= GameSettings.ReviveUnlockRound && !GameData.Tutorial.IsReviveUsed)
                            {
                                // Revive is chosen once enough sessions have passed and no revive
                                // has been used. Its case arms only on the game-over screen.
                                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Revive_GameOver_Tutorial_Started");
                                GameData.TutorialStage = TutorialStage.ReviveGameOverScreen;
                                goto case TutorialStage.ReviveGameOverScreen;
                            }
                        }

                        // Reached when nothing matched. The saved stage is left as it was, so
                        // KingsShopComplete stays KingsShopComplete.
                        break;

                    case TutorialStage.LockedChestSlots:
                        if (StartMenuScreen.IsShown)
                        {
                            // Only occupied tutorial-rarity slots qualify. The first one is
                            // highlighted, and with none found nothing is armed and the stage
                            // stays LockedChestSlots.
                            var chestSlot = _chestPanel.Slots.FirstOrDefault(s => s.State.Value == ChestSlot.SlotState.Occupied && s.Description.Type == LockedChestRarity.Tutorial);
                            if (chestSlot != null)
                            {
                                _blocker.Show();
                                // Speed 0 freezes the overlay's fade-in until the delayed callback
                                // sets it back to 1.
                                _blocker.Animator.speed = 0;
                                // Every occupied tutorial slot is watched, not only the
                                // highlighted one. A state change on any of them moves the
                                // tutorial on through ChestSlotStateOnChanged.
                                foreach (var slot in _chestPanel.Slots.Where(s => s.State.Value == ChestSlot.SlotState.Occupied && s.Description.Type == LockedChestRarity.Tutorial))
                                {
                                    slot.State.Changed += ChestSlotStateOnChanged;
                                }

                                // After half a second the animation resumes and the slot captured
                                // above is wired, pinned and highlighted. A tap on it before then
                                // is not handled by the tutorial.
                                MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(0.5f, () =>
                                                                                                {
                                                                                                    _blocker.Animator.speed = 1;
                                                                                                    chestSlot.Click += ChestSlotOnClick;
                                                                                                    // Instantiate copies each component's enabled flag,
                                                                                                    // so disabling the slot first gives the placeholder
                                                                                                    // a disabled copy of the slot script. The real slot
                                                                                                    // is enabled again straight after.
                                                                                                    chestSlot.enabled = false;
                                                                                                    // The placeholder is made before the slot is moved,
                                                                                                    // so it takes the slot's original parent and sibling
                                                                                                    // position.
                                                                                                    FakeGameObjectPosition(chestSlot.gameObject);
                                                                                                    chestSlot.enabled = true;
                                                                                                    HighlightObject(chestSlot.transform);
                                                                                                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("LockedChests_Tutorial_Chest_Slot_Highlighted");
                                                                                                });
                            }
                        }

                        break;

                    case TutorialStage.LockedChestInProgress:
                        if (StartMenuScreen.IsShown)
                        {
                            // For this stage the tutorial slot must already be Unlocked. Tapping
                            // it leads to the close-button step rather than the unlock button, and
                            // no state watchers are added.
                            var chestSlot = _chestPanel.Slots.FirstOrDefault(s => s.State.Value == ChestSlot.SlotState.Unlocked && s.Description.Type == LockedChestRarity.Tutorial);
                            if (chestSlot != null)
                            {
                                _blocker.Show();
                                _blocker.Animator.speed = 0;
                                MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(0.5f, () =>
                                                                                                {
                                                                                                    _blocker.Animator.speed = 1;
                                                                                                    chestSlot.Click += ChestSlotOnClick;
                                                                                                    chestSlot.enabled = false;
                                                                                                    FakeGameObjectPosition(chestSlot.gameObject);
                                                                                                    chestSlot.enabled = true;
                                                                                                    HighlightObject(chestSlot.transform);
                                                                                                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("LockedChests_Tutorial_Unlocked_Chest_Slot_Highlighted");
                                                                                                });
                            }
                        }

                        break;

                    case TutorialStage.KingsShop:
                        if (StartMenuScreen.IsShown)
                        {
                            _blocker.Show();
                            // The shop path continues in ShopButtonOnClick, which detaches this
                            // listener and restores the button.
                            _shopButton.onClick.AddListener(ShopButtonOnClick);
                            HighlightObject(_shopButton.transform);
                            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Shop_Tutorial_Open_Button_Highlighted");
                        }

                        break;

                    case TutorialStage.Helmets:
                        if (StartMenuScreen.IsShown)
                        {
                            _blocker.Show();
                            _helmetsButton.onClick.AddListener(HelmetsButtonOnClick);
                            HighlightObject(_helmetsButton.transform);
                            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Helmets_Tutorial_Open_Button_Highlighted");
                        }

                        break;

                    case TutorialStage.Quests:
                        // Unlike most cases, the overlay is shown without checking the start menu.
                        _blocker.Show();
                        // If the quests window is already open, the hint is shown at once and the
                        // open-window step is skipped.
                        if (MonoSingleton<GameController>.Instance.UIController.DailyQuestsWindow.IsShown)
                        {
                            _questsHintContainer.SetActive(true);
                            _questsHintAcceptButton.onClick.AddListener(QuestsHintAcceptButtonOnClick);
                            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Quests_Tutorial_Hint_Button_Highlighted");
                        }
                        else
                        {
                            _openQuestsWindowButton.onClick.AddListener(OpenQuestsWindowButtonOnClick);
                            HighlightObject(_openQuestsWindowButton.transform);
                        }

                        break;

                    case TutorialStage.QuestsInProgress:
                        // Looks for any completed quest. With none, this stage arms nothing and
                        // waits for a later call.
                        var completedQuestModel = MonoSingleton<GameController>.Instance.UIController.DailyQuestsWindow.ViewModels.FirstOrDefault(m => m.IsComplete);
                        if (completedQuestModel != null)
                        {
                            // Inside the open quests window, and not at game over, the completed
                            // quest's button is highlighted. From the start menu the open-window
                            // button is highlighted first.
                            if (MonoSingleton<GameController>.Instance.UIController.DailyQuestsWindow.IsShown && !MonoSingleton<GameController>.Instance.isGameOver)
                            {
                                BlockQuestsWindow(completedQuestModel);
                            }
                            else if (StartMenuScreen.IsShown)
                            {
                                _blocker.Show();
                                // That handler only undoes the highlight. The stage stays
                                // QuestsInProgress, so a later LaunchTutorial made while the
                                // window is shown reaches BlockQuestsWindow.
                                _openQuestsWindowButton.onClick.AddListener(OpenQuestWindowButtonInProgressOnClick);
                                HighlightObject(_openQuestsWindowButton.transform);
                            }
                        }

                        break;

                    // Tower and TowerGetFreeSpell arm the same button.
                    // OpenTowerScreenButtonOnClick reads the stage to choose what to highlight
                    // next.
                    case TutorialStage.Tower:
                        if (StartMenuScreen.IsShown)
                        {
                            _blocker.Show();
                            HighlightObject(_openTowerScreenButton.transform);
                            _openTowerScreenButton.onClick.AddListener(OpenTowerScreenButtonOnClick);
                            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Tower_Tutorial_Open_Button_Highlighted");
                        }

                        break;

                    case TutorialStage.TowerGetFreeSpell:
                        if (StartMenuScreen.IsShown)
                        {
                            _blocker.Show();
                            HighlightObject(_openTowerScreenButton.transform);
                            _openTowerScreenButton.onClick.AddListener(OpenTowerScreenButtonOnClick);
                            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Tower_Tutorial_Open_Button_2nd_Highlighted");
                        }

                        break;

                    // Start-screen revive path: the hearts panel button is highlighted with an
                    // arrow, and the rest continues in OpenHeartsPanelOnClick and
                    // GetFreeHeartsButtonOnClick.
                    case TutorialStage.ReviveStartScreen:
                        if (StartMenuScreen.IsShown)
                        {
                            _blocker.Show();
                            _blocker.Animator.Play("SlowAppearance");
                            HighlightObject(_openHeartsPanelButton.transform);
                            _openHeartsPanelButton.onClick.AddListener(OpenHeartsPanelOnClick);
                            _openHeartsPanelArrow.SetActive(true);
                        }

                        break;

                    case TutorialStage.ReviveGameOverScreen:
                        // Armed only while the game is over. The heart button is highlighted and
                        // wired after a 1.25 second delay, so a tap on it before then is not
                        // handled by the tutorial.
                        if (MonoSingleton<GameController>.Instance.isGameOver)
                        {
                            _blocker.Show();
                            _blocker.Animator.Play("SlowAppearance");

                            MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(1.25F, () =>
                                                                                         {
                                                                                             HighlightObject(_useHeartButton.transform);
                                                                                             _useHeartButton.onClick.AddListener(UseHeartButtonOnClick);
                                                                                         });

                        }

                        break;

                        
                }
            }
        }

        /// <summary>
        /// Final step of the game-over revive path. It hides the overlay, restores the button and
        /// clears the stage to None.
        /// </summary>
        private void UseHeartButtonOnClick()
        {
            _blocker.Hide();
            RemoveObjectHighlight(_useHeartButton.transform);
            _useHeartButton.onClick.RemoveListener(UseHeartButtonOnClick);
            GameData.TutorialStage = TutorialStage.None;
        }

        #region REVIVE

        /// <summary>
        /// First step of the start-screen revive path. It hides the overlay, swaps the panel arrow
        /// for the free-hearts arrow and wires both free-hearts controls, so the next tap is
        /// pointed out by the arrow alone.
        /// </summary>
        private void OpenHeartsPanelOnClick()
        {
            _blocker.Hide();
            RemoveObjectHighlight(_openHeartsPanelButton.transform);
            _openHeartsPanelButton.onClick.RemoveListener(OpenHeartsPanelOnClick);
            _openHeartsPanelArrow.SetActive(false);
            _getFreeHeartsButton.onClick.AddListener(GetFreeHeartsButtonOnClick);
            _getFreeHeartsButtonImage.onClick.AddListener(GetFreeHeartsButtonOnClick);
            _buyFreeHeartsButtonArrow.SetActive(true);
        }

        /// <summary>
        /// Detaches from both controls on the first tap, so tapping either one ends the step once.
        /// It then marks the revive tutorial complete and clears the stage.
        /// </summary>
        private void GetFreeHeartsButtonOnClick()
        {
            _getFreeHeartsButton.onClick.RemoveListener(GetFreeHeartsButtonOnClick);
            _getFreeHeartsButtonImage.onClick.RemoveListener(GetFreeHeartsButtonOnClick);
            _buyFreeHeartsButtonArrow.SetActive(false);

            GameData.Tutorial.IsReviveTutorialComplete = true;
            GameData.TutorialStage = TutorialStage.None;
        }

        #endregion

        /// <summary>
        /// Shared by the LockedChestSlots and LockedChestInProgress steps. It is attached only to
        /// ChestSlot instances, so the cast holds. It unpins and restores the slot, then branches
        /// on the stage: LockedChestSlots highlights the unlock button, and LockedChestInProgress
        /// moves on to the close button.
        /// </summary>
        private void ChestSlotOnClick(ButtonComponent buttonComponent)
        {
            var slot = (ChestSlot) buttonComponent;
            slot.Click -= ChestSlotOnClick;
            _blocker.Animator.speed = 1;
            StopFakingPosition(slot.gameObject);
            RemoveObjectHighlight(slot.transform);
            if (GameData.TutorialStage == TutorialStage.LockedChestSlots)
            {
                HighlightObject(_unlockChestButton.transform);
                _unlockChestButton.onClick.AddListener(UnlockChestButtonOnClick);

                // Playing on layer -1 at normalized time 0 restarts SlowAppearance from its first
                // frame, so the overlay fades in again around the new target.
                _blocker.Animator.Play("SlowAppearance", -1, 0);
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("LockedChests_Tutorial_Unlock_Button_Highlighted");
            }
            else if (GameData.TutorialStage == TutorialStage.LockedChestInProgress)
                LockedChestsHighlightCloseButton();
            
        }

        /// <summary>
        /// Hides the overlay and saves LockedChestInProgress. The next step is armed by
        /// ChestSlotStateOnChanged when a watched slot becomes Unlocked or Opened, or by a later
        /// LaunchTutorial.
        /// </summary>
        private void UnlockChestButtonOnClick()
        {
            _unlockChestButton.onClick.RemoveListener(UnlockChestButtonOnClick);
            RemoveObjectHighlight(_unlockChestButton.transform);
            _blocker.Hide();
            GameData.TutorialStage = TutorialStage.LockedChestInProgress;
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("LockedChests_Tutorial_Unlock_Button_Clicked");
        }

        /// <summary>
        /// Highlights the chest window's close button, restarts the overlay fade and freezes it for
        /// two seconds. The stage becomes Helmets here, before the close tap, so the LaunchTutorial
        /// in CloseChestHelmetButtonOnClick arms the helmets step; a restart at this point also
        /// resumes there.
        /// </summary>
        private void LockedChestsHighlightCloseButton()
        {
            HighlightObject(_closeChestWindowButton.transform);
            _closeChestWindowButton.onClick.AddListener(CloseChestHelmetButtonOnClick);

            _blocker.Animator.Play("SlowAppearance", -1, 0);

            _blocker.Animator.speed = 0;

            MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(2, () =>
            {
                _blocker.Animator.speed = 1;
            });

            GameData.TutorialStage = TutorialStage.Helmets;
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("LockedChests_Tutorial_Close_Button_Highlighted");
        }

        /// <summary>
        /// Reacts only to Unlocked or Opened; other states keep the subscription. It unsubscribes
        /// from every slot in the panel, covering all slots subscribed in LockedChestSlots. The
        /// next step is armed only on the start menu with no game started or over.
        /// </summary>
        private void ChestSlotStateOnChanged(ChestSlot.SlotState slotState)
        {
            if (slotState == ChestSlot.SlotState.Unlocked || slotState == ChestSlot.SlotState.Opened)
            {
                foreach (var chestSlot in _chestPanel.Slots)
                {
                    chestSlot.State.Changed -= ChestSlotStateOnChanged;
                }

                if (!GameController.isGameStarted && !MonoSingleton<GameController>.Instance.isGameOver && StartMenuScreen.IsShown)
                {
                    // With the chest window still open, the tutorial goes straight to its close
                    // button. Otherwise LaunchTutorial re-arms from the saved stage, which
                    // highlights the unlocked slot.
                    if (_chestWindow.gameObject.activeSelf)
                    {
                        // UnlockChestButtonOnClick hid the overlay, so it is shown again before
                        // highlighting.
                        _blocker.Show();
                        LockedChestsHighlightCloseButton();
                    }
                    else
                    {
                        LaunchTutorial();
                    }
                }
            }
        }

        /// <summary>
        /// Handles the chest window's close button. The stage is already Helmets, so LaunchTutorial
        /// arms the helmets button if the start menu is shown.
        /// </summary>
        private void CloseChestHelmetButtonOnClick()
        {
            _closeChestWindowButton.onClick.RemoveListener(CloseChestHelmetButtonOnClick);
            RemoveObjectHighlight(_closeChestWindowButton.transform);
            _blocker.Hide();
            LaunchTutorial();
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("LockedChests_Tutorial_Close_Button_Click");
        }

        /// <summary>
        /// The overlay stays up through this step. Depending on the saved stage, either the build
        /// button or the free-spell container is pinned and highlighted; with any other stage
        /// nothing new is armed.
        /// </summary>
        private void OpenTowerScreenButtonOnClick()
        {
            _openTowerScreenButton.onClick.RemoveListener(OpenTowerScreenButtonOnClick);
            RemoveObjectHighlight(_openTowerScreenButton.transform);
            if (GameData.TutorialStage == TutorialStage.Tower)
            {

                FakeGameObjectPosition(_buildTowerLevelButton.gameObject);
                HighlightObject(_buildTowerLevelButton.transform);
                _buildTowerLevelButton.onClick.AddListener(BuildTowerLevelButtonOnClick);
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Tower_Tutorial_Build_Tower_Level_Highlighted");
            }
            else if (GameData.TutorialStage == TutorialStage.TowerGetFreeSpell)
            {
                // The whole container is pinned and highlighted, but the click handler goes on the
                // button inside it.
                FakeGameObjectPosition(_getFreeSpellContainer);
                HighlightObject(_getFreeSpellContainer.transform);
                _getFreeSpellButton.onClick.AddListener(GetFreeSpellButtonOnClick);
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Tower_Tutorial_Get_Free_Spell_Highlighted");
            }
        }

        /// <summary>
        /// Saves TowerWatchNewSpell and waits for a tap on the bare overlay while the tap-to-start
        /// text is highlighted. OnDestroy moves this stage on if the controller is destroyed before
        /// that tap.
        /// </summary>
        private void BuildTowerLevelButtonOnClick()
        {
            _buildTowerLevelButton.onClick.RemoveListener(BuildTowerLevelButtonOnClick);
            RemoveObjectHighlight(_buildTowerLevelButton.transform);
            StopFakingPosition(_buildTowerLevelButton.gameObject);
            GameData.TutorialStage = TutorialStage.TowerWatchNewSpell;
            InputManager.TouchReceived += InputManagerOnTouchReceived;
            HighlightObject(_tapToStart.transform);
            _blocker.Animator.Play("SlowAppearance");
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Tower_Tutorial_Build_Tower_Level_Clicked");
        }

        /// <summary>
        /// Only a touch that reports exactly one object, the overlay, ends the step. A touch that
        /// reports the overlay plus another object (length 2) is ignored, and the subscription
        /// stays.
        /// </summary>
        private void InputManagerOnTouchReceived(GameObject[] gameObjects)
        {
            if (gameObjects.Length == 1 && IsBlocker(gameObjects[0]))
            {
                InputManager.TouchReceived -= InputManagerOnTouchReceived;
                GameData.TutorialStage = TutorialStage.TowerGetFreeSpell;
                RemoveObjectHighlight(_tapToStart.transform);
                _blocker.Hide();
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Tower_Tutorial_Island_Shown");
            }
        }

        /// <summary>
        /// Unpins and restores the container, then highlights the tower screen's close button. The
        /// stage is cleared to None before that close tap, so the closing step is not recorded in
        /// the saved stage.
        /// </summary>
        private void GetFreeSpellButtonOnClick()
        {
            _getFreeSpellButton.onClick.RemoveListener(GetFreeSpellButtonOnClick);
            RemoveObjectHighlight(_getFreeSpellContainer.transform);
            StopFakingPosition(_getFreeSpellContainer);
            _blocker.Animator.Play("SlowAppearance", -1 , 0);
            GameData.TutorialStage = TutorialStage.None;
            _closeTowerScreenButton.onClick.AddListener(CloseTowerScreenButtonOnClick);
            HighlightObject(_closeTowerScreenButton.transform);
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Tower_Tutorial_Get_Free_Spell_Click");
        }

        /// <summary>
        /// Ends the tower path by hiding the overlay. No stage change is needed because
        /// GetFreeSpellButtonOnClick already cleared it.
        /// </summary>
        private void CloseTowerScreenButtonOnClick()
        {
            _blocker.Hide();
            _closeTowerScreenButton.onClick.RemoveListener(CloseTowerScreenButtonOnClick);
            RemoveObjectHighlight(_closeTowerScreenButton.transform);
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Tower_Tutorial_Close_Button_Click");
        }

        /// <summary>
        /// Undoes only the highlight and listener added in the QuestsInProgress case. The overlay
        /// stays shown and the stage is unchanged.
        /// </summary>
        private void OpenQuestWindowButtonInProgressOnClick()
        {
            _openQuestsWindowButton.onClick.RemoveListener(OpenQuestWindowButtonInProgressOnClick);
            RemoveObjectHighlight(_openQuestsWindowButton.transform);
        }

        /// <summary>
        /// Highlights the completed quest's extra button inside the quests window. Without a view
        /// for the model nothing happens. The overlay fade is restarted only when the view's IsFull
        /// is false.
        /// </summary>
        private void BlockQuestsWindow(DailyQuestModel completedQuestModel)
        {
            var dailyQuestView = MonoSingleton<GameController>.Instance.UIController.DailyQuestsWindow.GetViewByModel(completedQuestModel);
            if (dailyQuestView != null)
            {
                _blocker.Show();

                if (!dailyQuestView.IsFull)
                {
                    _blocker.Animator.Play("SlowAppearance", -1, 0);
                }

                // Pinned before it is moved under _content, so the button keeps following its
                // placeholder inside the quests window.
                FakeGameObjectPosition(dailyQuestView.AdditionalButton.gameObject);

                dailyQuestView.AdditionalButton.onClick.AddListener(QuestButtonOnClicked);
                HighlightObject(dailyQuestView.AdditionalButton.transform);
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Quests_Tutorial_Completed_Quest_Highlighted");
            }
        }

        /// <summary>
        /// Restarts the overlay fade, then unwires, restores and unpins every pinned object that
        /// has a Button. The loop runs over a ToArray copy because StopFakingPosition removes
        /// entries, and changing a Dictionary while enumerating it throws. The take-reward button
        /// is then pinned and highlighted.
        /// </summary>
        private void QuestButtonOnClicked()
        {
            _blocker.Animator.Play("SlowAppearance", -1, 0);

            foreach (var keyValuePair in _phantomButtons.ToArray())
            {
                // Pinned objects without a Button component are skipped and stay pinned.
                var clickedButton = keyValuePair.Key.GetComponent<Button>();
                if (clickedButton == null)
                {
                    continue;
                }

                clickedButton.onClick.RemoveListener(QuestButtonOnClicked);
                RemoveObjectHighlight(clickedButton.transform);
                StopFakingPosition(keyValuePair.Key);
            }

            FakeGameObjectPosition(_takeQuestRewardButton.gameObject);

            _takeQuestRewardButton.onClick.AddListener(TakeQuestRewardButtonOnClick);
            HighlightObject(_takeQuestRewardButton.transform);
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Quests_Tutorial_Get_Quest_Reward_Button_Highlighted");
        }

        /// <summary>
        /// Finishes the quest claim. It marks the quests tutorial complete immediately, but clears
        /// the stage one frame later through CoroutinesHolder.NextFrame. It then highlights the
        /// reward window's close button and waits for RewardReceived to bring the overlay back.
        /// </summary>
        private void TakeQuestRewardButtonOnClick()
        {
            _blocker.Animator.Play("SlowAppearance", -1, 0);
            RemoveObjectHighlight(_takeQuestRewardButton.transform);
            _takeQuestRewardButton.onClick.RemoveListener(TakeQuestRewardButtonOnClick);

            // Until that next frame, the saved stage still reads QuestsInProgress.
            CoroutinesHolder.NextFrame(() => { GameData.TutorialStage = TutorialStage.None; });

            GameData.IsQuestsTutorialComplete = true;
            StopFakingPosition(_takeQuestRewardButton.gameObject);
            _closeQuestsRewardWindowButton.onClick.AddListener(CloseQuestsRewardWindowButtonOnClick);
            HighlightObject(_closeQuestsRewardWindowButton.transform);
            RewardWindow.RewardReceived += QuestRewardWindowOnRewardReceived;
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Quests_Tutorial_Get_Quest_Reward_Button_Clicked");
        }

        /// <summary>
        /// RewardReceived is shared by reward windows. Only a DailyQuestRewardWindow unsubscribes
        /// and re-shows the overlay; other types leave the subscription in place.
        /// </summary>
        private void QuestRewardWindowOnRewardReceived(Type type, List<RewardInformation> rewardInformations)
        {
            if (type == typeof(DailyQuestRewardWindow))
            {
                RewardWindow.RewardReceived -= QuestRewardWindowOnRewardReceived;
                _blocker.Show();
                _blocker.Animator.Play("SlowAppearance");
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Quests_Tutorial_Close_Button_Highlighted");
            }
        }

        /// <summary>
        /// Last quests step. It restores the close button and hides the overlay; the stage was
        /// already cleared in TakeQuestRewardButtonOnClick.
        /// </summary>
        private void CloseQuestsRewardWindowButtonOnClick()
        {
            _blocker.Animator.Play("SlowAppearance", -1, 0);
            _closeQuestsRewardWindowButton.onClick.RemoveListener(CloseQuestsRewardWindowButtonOnClick);
            RemoveObjectHighlight(_closeQuestsRewardWindowButton.transform);
            _blocker.Hide();
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Quests_Tutorial_Close_Button_Clicked");
        }

        /// <summary>
        /// Start-menu path of the Quests step. After the window is opened it shows the hint and
        /// waits for the accept button, with the overlay still shown.
        /// </summary>
        private void OpenQuestsWindowButtonOnClick()
        {
            _openQuestsWindowButton.onClick.RemoveListener(OpenQuestsWindowButtonOnClick);
            RemoveObjectHighlight(_openQuestsWindowButton.transform);
            _questsHintContainer.SetActive(true);
            _questsHintAcceptButton.onClick.AddListener(QuestsHintAcceptButtonOnClick);
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Quests_Tutorial_Hint_Button_Highlighted");
        }

        /// <summary>
        /// Saves QuestsInProgress and removes the overlay and hint so the player can play. That
        /// stage is picked up by a later LaunchTutorial once some quest is complete.
        /// </summary>
        private void QuestsHintAcceptButtonOnClick()
        {
            _questsHintAcceptButton.onClick.RemoveListener(QuestsHintAcceptButtonOnClick);
            GameData.TutorialStage = TutorialStage.QuestsInProgress;
            _blocker.Hide();
            _questsHintContainer.SetActive(false);
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Quests_Tutorial_Hint_Button_Clicked");
        }

        /// <summary>
        /// Opens the helmets step with the screen locked. Scrolling and the close, buy and use
        /// buttons stay disabled until LevelControllerOnZoomedIn unlocks them, and the overlay is
        /// hidden while the view zooms in.
        /// </summary>
        private void HelmetsButtonOnClick()
        {
            _helmetsButton.onClick.RemoveListener(HelmetsButtonOnClick);
            RemoveObjectHighlight(_helmetsButton.transform);
            _helmetsScrollRect.enabled = false;
            _blocker.Hide();
            _closeHelmetsScreenButton.interactable = false;
            _buyHelmetButton.interactable = false;
            _useHelmetButton.interactable = false;

            LevelController.ZoomedIn += LevelControllerOnZoomedIn;
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Helmets_Tutorial_Open_Button_Clicked");
        }

        /// <summary>
        /// Undoes the lock that HelmetsButtonOnClick puts on the helmet screen.
        /// </summary>
        private void UnlockHelmetsScreen()
        {
            _useHelmetButton.interactable = true;
            _helmetsScrollRect.enabled = true;
            _closeHelmetsScreenButton.interactable = true;
            _buyHelmetButton.interactable = true;
        }

        /// <summary>
        /// Runs once per subscription and unsubscribes first. If another unlocked helmet exists, it
        /// waits for the helmets screen animation, then shows the overlay, unlocks the screen,
        /// centres the list on that helmet and pins and highlights its button.
        /// </summary>
        private void LevelControllerOnZoomedIn()
        {
            LevelController.ZoomedIn -= LevelControllerOnZoomedIn;
            // Picks the first unlocked helmet that is not the one in use. -1 means there is no
            // other helmet to show, and no highlight is made; the screen is unlocked again.
            var highlightedHelmetIndex = Array.FindIndex(MonoSingleton<GameController>.Instance.CharacterList, c => GameData.Characters.IsUnlocked(c.Id) && c.Id != MonoSingleton<GameController>.Instance.CharacterList[MonoSingleton<GameController>.Instance.CurCharIndex].Id);
            if (highlightedHelmetIndex == -1)
            {
                UnlockHelmetsScreen();
                return;
            }

            MonoSingleton<CoroutinesHolder>.Instance.AfterNewAnimationComplete(_helmetsScreenAnimator, () =>
                                                                                                        {
                                                                                                            _blocker.Show();
                                                                                                            UnlockHelmetsScreen();

                                                                                                            MonoSingleton<GameController>.Instance.UIController.CenterArmorWindowOnHelmet(highlightedHelmetIndex, false);
                                                                                                            // The index found in CharacterList is used directly
                                                                                                            // on ArmorWindowHelmets, so both must list helmets
                                                                                                            // in the same order.
                                                                                                            _highlightedHelmetButton = MonoSingleton<GameController>.Instance.UIController.ArmorWindowHelmets.ElementAt(highlightedHelmetIndex).GetComponent<Button>();
                                                                                                            var helmetAnimator = _highlightedHelmetButton.GetComponent<Animator>();
                                                                                                            if (helmetAnimator != null)
                                                                                                            {
                                                                                                                // The helmet's Animator stays off while it is
                                                                                                                // highlighted and is turned back on in
                                                                                                                // UseHelmetButtonOnClick.
                                                                                                                helmetAnimator.enabled = false;
                                                                                                            }

                                                                                                            _highlightedHelmetButton.onClick.AddListener(OnHelmetSelected);
                                                                                                            FakeGameObjectPosition(_highlightedHelmetButton.gameObject);

                                                                                                            HighlightObject(_highlightedHelmetButton.transform);
                                                                                                            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Helmets_Tutorial_Helmet_Highlighted");
                                                                                                        });
        }

        /// <summary>
        /// Unpins and restores the chosen helmet, then moves the highlight to the use button. The
        /// overlay stays shown.
        /// </summary>
        private void OnHelmetSelected()
        {
            _highlightedHelmetButton.onClick.RemoveListener(OnHelmetSelected);
            RemoveObjectHighlight(_highlightedHelmetButton.transform);
            StopFakingPosition(_highlightedHelmetButton.gameObject);

            _useHelmetButton.onClick.AddListener(UseHelmetButtonOnClick);
            HighlightObject(_useHelmetButton.transform);
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Helmets_Tutorial_Use_Helmet_Button_Highlighted");
        }

        /// <summary>
        /// Turns the helmet Animator back on, hides the overlay and ends the helmets tutorial by
        /// clearing the stage.
        /// </summary>
        private void UseHelmetButtonOnClick()
        {
            _useHelmetButton.onClick.RemoveListener(UseHelmetButtonOnClick);
            RemoveObjectHighlight(_useHelmetButton.transform);

            var helmetAnimator = _highlightedHelmetButton.GetComponent<Animator>();
            if (helmetAnimator != null)
            {
                helmetAnimator.enabled = true;
            }

            _blocker.Hide();
            GameData.TutorialStage = TutorialStage.None;
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Helmets_Tutorial_Use_Helmet_Button_Click");
        }

        /// <summary>
        /// Swaps the main overlay for the shop overlay and freezes shop scrolling until the king
        /// reward is opened. The king reward button is a ButtonComponent, so its Click event is
        /// used instead of onClick.
        /// </summary>
        private void ShopButtonOnClick()
        {
            _shopButton.onClick.RemoveListener(ShopButtonOnClick);
            RemoveObjectHighlight(_shopButton.transform);

            _shopScrollRect.enabled = false;
            _blocker.Hide();
            _shopBlocker.Show();

            _shopBlocker.Animator.Play("ShopBlockerAppearance");

            _kingRewardButton.Click += KingRewardButtonOnClick;
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Shop_Tutorial_Open_Button_Clicked");
        }

        /// <summary>
        /// Saves KingsShopComplete, which LaunchTutorial's selection treats like None. It then
        /// restores shop scrolling, highlights the reward window's close button and waits for
        /// RewardReceived to re-show the overlay.
        /// </summary>
        private void KingRewardButtonOnClick(ButtonComponent buttonComponent)
        {
            _kingRewardButton.Click -= KingRewardButtonOnClick;
            _rewardWindowCloseButton.onClick.AddListener(KingRewardWindowCloseButtonOnClick);

            GameData.TutorialStage = TutorialStage.KingsShopComplete;
            _shopBlocker.Hide();
            _shopScrollRect.enabled = true;
            HighlightObject(_rewardWindowCloseButton.transform);
            RewardWindow.RewardReceived += KingsRewardWindowOnRewardReceived;
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Shop_Tutorial_King_Reward_Opened");
        }

        /// <summary>
        /// Filters the shared RewardReceived event. Only a KingsChestWindow reward unsubscribes and
        /// brings back the overlay.
        /// </summary>
        private void KingsRewardWindowOnRewardReceived(Type type, List<RewardInformation> rewardInformations)
        {
            if (type == typeof(KingsChestWindow))
            {
                RewardWindow.RewardReceived -= KingsRewardWindowOnRewardReceived;
                _blocker.Show();
                _blocker.Animator.Play("SlowAppearance");
            }
        }

        /// <summary>
        /// Unsubscribing again covers a close that arrives before RewardReceived fired; removing a
        /// handler that is not attached does nothing. Clearing the stage to None means a restart
        /// from here reselects from scratch.
        /// </summary>
        private void KingRewardWindowCloseButtonOnClick()
        {
            RewardWindow.RewardReceived -= KingsRewardWindowOnRewardReceived;
            _rewardWindowCloseButton.onClick.RemoveListener(KingRewardWindowCloseButtonOnClick);
            GameData.TutorialStage = TutorialStage.None;
            RemoveObjectHighlight(_rewardWindowCloseButton.transform);
            _shopCloseButton.onClick.AddListener(ShopScreenCloseButtonOnClick);
            HighlightObject(_shopCloseButton.transform);
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Shop_Tutorial_King_Reward_Close_Button_Clicked");
        }

        /// <summary>
        /// Ends the shop path and calls LaunchTutorial. From stage None, that call can start the
        /// next tutorial straight away.
        /// </summary>
        private void ShopScreenCloseButtonOnClick()
        {
            _shopCloseButton.onClick.RemoveListener(ShopScreenCloseButtonOnClick);
            RemoveObjectHighlight(_shopCloseButton.transform);
            _blocker.Hide();
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Shop_Tutorial_Close_Button_Clicked");
            LaunchTutorial();
        }

        #region GameObject Fake Position

        /// <summary>
        /// Creates a placeholder clone under the same parent, at the same sibling index and world
        /// position, and records the pair so Update pins the real control to it. A control that
        /// already has a placeholder is left unchanged. Setting enabled restarts Update if it had
        /// turned itself off.
        /// </summary>
        private void FakeGameObjectPosition(GameObject originalGameObject)
        {
            if (!_phantomButtons.ContainsKey(originalGameObject))
            {
                var phantomGameObject = Instantiate(originalGameObject);
                // Passing false keeps the clone's copied local values, which match the original
                // because both share the same parent.
                phantomGameObject.transform.SetParent(originalGameObject.transform.parent, false);
                // Inserting at the original's index pushes the original one place later, so the
                // clone takes its slot in the sibling order.
                phantomGameObject.transform.SetSiblingIndex(originalGameObject.transform.GetSiblingIndex());
                phantomGameObject.transform.position = originalGameObject.transform.position;
                _phantomButtons.Add(originalGameObject, phantomGameObject);
                enabled = true;
            }
        }
        
        /// <summary>
        /// Destroys the placeholder and drops the pair; controls without a placeholder are ignored.
        /// Update disables itself on the next frame once no pairs remain.
        /// </summary>
        private void StopFakingPosition(GameObject originalGameObject)
        {
            if (_phantomButtons.ContainsKey(originalGameObject))
            {
                Destroy(_phantomButtons[originalGameObject]);
                _phantomButtons.Remove(originalGameObject);
            }
        }
        
        #endregion

        /// <summary>
        /// Moves the target under _content while keeping its world position, so it stays in place
        /// on screen but now sits in the highlight container. Its original parent and index are
        /// recorded only the first time.
        /// </summary>
        private void HighlightObject(Transform target)
        {
            if (!_previousParentInfos.ContainsKey(target))
            {
                _previousParentInfos.Add(target, new PreviousParentInfo
                                              {
                                                  ParentTransform = target.transform.parent, SiblingIndex = target.transform.GetSiblingIndex()
                                              });
            }

            target.transform.SetParent(_content, true);
        }

        /// <summary>
        /// Returns the target to its recorded parent and sibling index, keeping its world position.
        /// A target that was never highlighted is left where it is.
        /// </summary>
        private void RemoveObjectHighlight(Transform target)
        {
            if (_previousParentInfos.ContainsKey(target))
            {
                target.transform.SetParent(_previousParentInfos[target].ParentTransform, true);
                target.transform.SetSiblingIndex(_previousParentInfos[target].SiblingIndex);
            }
        }

        /// <summary>
        /// Where a highlighted transform lived before it was moved under _content.
        /// </summary>
        private class PreviousParentInfo
        {
            public Transform ParentTransform { get; set; }
            public int SiblingIndex { get; set; }
        }
    }
}
