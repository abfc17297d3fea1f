/*
 * Singleton front end for local notifications. Awake creates the Android notifier, and every
 * message is passed through localization before it is registered. On start, and again on resuming
 * after more than an hour away, it schedules a recurring get-back-to-game reminder. It also
 * schedules three king's reward reminders timed from the king's chest spawn interval, and a notice
 * when a locked chest finishes unlocking. Registering an id that is already pending replaces it,
 * because the notifier cancels first.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Extentions;
using Assets.Scripts.Localization;
using Assets.Scripts.Services;
using Assets.Scripts.UI.LockedChests;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Assets.Scripts.PushNotificationsSystem
{
    public class PushNotifications : MonoSingleton<PushNotifications>
    {
        /// <summary>
        /// Seconds until the next king's chest, looked up by the number of chests collected; only
        /// the first six entries are ever read.
        /// </summary>
        [SerializeField] private int[] _kingsChestSpawnIntervals;
        [SerializeField] private int _getBackToGameNotificationDelay;
        [SerializeField] private long _getBackToGameNotificationRepeatPeriod;
        private IPushNotifier _pushNotifier;
        /// <summary>
        /// Time the app was last paused; it stays DateTime.MinValue until the first pause.
        /// </summary>
        private DateTime _pauseTimer;

        public bool AreNotificationsEnabled
        {
            get { return _pushNotifier.AreNotificationsEnabled; }
        }

        protected override void Awake()
        {
            base.Awake();
            _pushNotifier = new AndroidLocalPushNotifier();
            _pushNotifier.Initialize();
        }

        void Start()
        {
            RegisterNotification(PushNotificationId.GetBackToGameNotification,
                "Your Princess needs you, get back in the game!", DateTime.Now.AddSeconds(_getBackToGameNotificationDelay),
                _getBackToGameNotificationRepeatPeriod);
        }

        public void AskForPermissions()
        {
            _pushNotifier.AskForPermissions();
        }

        /// <summary>
        /// Zero chests give 0, counts 1 to 5 use the entry at count minus one, and 6 or more reuse
        /// entry 5. For example, 3 reads index 2 and 9 reads index 5.
        /// </summary>
        public int GetKingsChestSpawnInterval(int kingsChestsCollected)
        {
            return kingsChestsCollected > 5 
                ? _kingsChestSpawnIntervals[5] 
                : kingsChestsCollected == 0 ? 0 : _kingsChestSpawnIntervals[kingsChestsCollected - 1];
        }

        public void RegisterNotification(PushNotificationId id, string bodyText, DateTime fireDateTime, long repeatPeriod = 0)
        {
            _pushNotifier.RegisterNotification(id, LocalizationText.GetText(bodyText), fireDateTime, repeatPeriod);
        }

        public void CancelNotification(PushNotificationId id)
        {
            _pushNotifier.CancelNotification(id);
        }

        /// <summary>
        /// A negative argument means the first reminder is derived from the stored king's chest
        /// count. The second reminder follows one hour after the first, while the third is always
        /// 24 hours from now regardless of the interval. For example, 600 gives reminders at +600
        /// s, +4200 s and +86400 s.
        /// </summary>
        public void ScheduleNotifications(float initialInterval = -1)
        {
            if (!AreNotificationsEnabled) return;
            if (initialInterval < 0)
            {
                initialInterval = GetKingsChestSpawnInterval((int)GameSettings.KingChestsAmount);
            }

            RegisterNotification(PushNotificationId.FirstKingsRewardNotification,
                "King has sent you a reward for your bravery",
                DateTime.Now.AddSeconds(initialInterval));

            RegisterNotification(PushNotificationId.SecondKingsRewardNotification,
                "Don't forget to collect your reward!", DateTime.Now.AddSeconds(initialInterval + 3600));

            RegisterNotification(PushNotificationId.ThirdKingsRewardNotification, "King's reward still waiting for you",
                DateTime.Now.AddSeconds(24 * 3600));
        }

        /// <summary>
        /// Only a slot whose unlock is in progress gets a notice, fired at its unlock time with the
        /// chest rarity put in front of the text; any other state is logged and skipped.
        /// </summary>
        public void ScheduleLockedChestNotification(int chestSlotIndex)
        {
            if (GameData.LockedChests.GetChestSlotState(chestSlotIndex)
                .Value == UI.LockedChests.ChestSlot.SlotState.UnlockInProgress)
                RegisterNotification(PushNotificationId.LockedChestUnlocked,
                    GameData.LockedChests.GetLockedChestRarityBySlotIndex(chestSlotIndex) +
                    " has been unlocked!", GameData.LockedChests.GetUnlockDateTime(chestSlotIndex));
            else
            {
                Debug.LogError(string.Format("Unexpected chest slot state: '{0}'. Push won't be created.",
                    GameData.LockedChests.GetChestSlotState(chestSlotIndex).Value));
            }
        }

        /// <summary>
        /// Reads only the msg_type key of a notification's extra data. The new-version value opens
        /// the store page; any other key or value is logged as a warning, and a null dictionary is
        /// ignored.
        /// </summary>
        private static void HandleNotification(string message, Dictionary<string, object> additionalData,
            bool isActive)
        {
            if (additionalData != null)
                foreach (var datum in additionalData)
                {
                    switch (datum.Key)
                    {
                        case "msg_type":
                            var messageType = datum.Value as string;
                            if (messageType != null)
                            {
                                switch (messageType)
                                {
                                    case "new_version_released":
                                        Application.OpenURL("https://play.google.com/store/apps/details?id=com.Landeza.WillHero");
                                        break;
                                    default:
                                        Debug.LogWarning(String.Format("Unhandled value '{0}' for msg_type", messageType));
                                        break;
                                }
                            }
                            else
                            {
                                Debug.LogWarning("Unexpected value for msg_type!");
                            }
                            break;
                        default:
                            Debug.LogWarning("Unhandled datum key: " + datum.Key);
                            break;
                    }
                }
        }

        /// <summary>
        /// On pause, the time is recorded; on resume after more than an hour away, the reminder is
        /// registered again. A resume with no earlier pause compares against DateTime.MinValue, so
        /// it re-registers the reminder as well.
        /// </summary>
        void OnApplicationPause(bool status)
        {
            if (status)
            {
                _pauseTimer = DateTime.Now;
            }
            else
            {
                if ((DateTime.Now - _pauseTimer).TotalSeconds > 3600)
                {
                    PushNotifications.Instance.RegisterNotification(PushNotificationId.GetBackToGameNotification, "Your Princess needs you, get back in the game!", DateTime.Now.AddSeconds(_getBackToGameNotificationDelay), _getBackToGameNotificationRepeatPeriod);
                }
            }
        }
    }
}
