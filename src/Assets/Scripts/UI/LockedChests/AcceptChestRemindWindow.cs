/*
 * Asks whether to remind the player when a locked chest can be opened. Setting SlotIndex before
 * showing the window fills the duration label from the unlock time of the chest rarity in that
 * slot. The Yes handler is attached only while the window is enabled. It requests notification
 * permission, sets the flag that stops further asking, schedules the notification for the same
 * slot and hides the window.
 */
using System;

using Assets.Scripts.Extentions;
using Assets.Scripts.Localization;
using Assets.Scripts.PushNotificationsSystem;
using Assets.Scripts.Services;
using Assets.Scripts.UI.Components;

using UnityEngine;

namespace Assets.Scripts.UI.LockedChests
{
    public sealed class AcceptChestRemindWindow : Window
    {
        [SerializeField]
        private ButtonComponent _reminderYes;

        [SerializeField]
        private TMPro.TextMeshProUGUI _unlockDurationLabel;

        private int _slotIndex;
        public int SlotIndex
        {
            get { return _slotIndex; }
            set
            {
                _slotIndex = value;
                // UnlockTime is read as seconds, so 5400 gives 90 minutes and shows 1 hour and 30
                // minutes.
                var time = TimeSpan.FromSeconds(SingletonResourcesAsset<LockedChestsDescriptions>.Instance[GameData.LockedChests.GetLockedChestRarityBySlotIndex(value)].UnlockTime);
                // From 60 minutes the label shows hours and minutes, otherwise minutes and
                // seconds. TimeSpan.Hours drops whole days, so 25 hours shows as "1 h.".
                _unlockDurationLabel.text = time.TotalMinutes >= 60 ? string.Format("{0} {1} {2} {3}", time.Hours, LocalizationText.GetText("h. "), time.Minutes, LocalizationText.GetText("m. ")) : string.Format("{0} {1} {2} {3}", time.Minutes, LocalizationText.GetText("m. "), time.Seconds, LocalizationText.GetText("s. "));
            }
        }

        private void OnEnable()
        {
            // Subscribing here and unsubscribing in OnDisable keeps exactly one handler attached
            // while the window is shown.
            _reminderYes.Click += ReminderButtonYesOnClick;
        }

        private void OnDisable()
        {
            _reminderYes.Click -= ReminderButtonYesOnClick;
        }

        private void ReminderButtonYesOnClick(ButtonComponent buttonComponent)
        {
            MonoSingleton<PushNotifications>.Instance.AskForPermissions();
            GameSettings.DontAskForNotification = true;
            MonoSingleton<PushNotifications>.Instance.ScheduleLockedChestNotification(_slotIndex);
            Hide(false);
        }
    }
}
