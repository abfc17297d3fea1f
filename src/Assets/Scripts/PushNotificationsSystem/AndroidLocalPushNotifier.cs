/*
 * Implements the push notifier on Android by handing local notifications to the ELANManager
 * plugin. Registering first cancels any pending notification with the same id, then converts the
 * fire time into a delay in seconds. Ids are shifted by ELANNotification.IdOffset both when
 * sending and when cancelling, so both calls refer to the same plugin id.
 */
using System;
using UnityEngine;
using Assets.Plugins.ELAN.Scripts;

namespace Assets.Scripts.PushNotificationsSystem
{
    public class AndroidLocalPushNotifier : IPushNotifier
    {
        /// <summary>
        /// Reported as enabled unconditionally; there is no permission step on this path.
        /// </summary>
        bool IPushNotifier.AreNotificationsEnabled { get { return true; } }

        void IPushNotifier.Initialize()
        {

        }

        void IPushNotifier.AskForPermissions()
        {
            //Android does not need this method, since notification will be always shown
        }

        void IPushNotifier.RegisterNotification(PushNotificationId id, string bodyText, DateTime fireDateTime, long repeatPeriod)
        {
            (this as IPushNotifier).CancelNotification(id);
            // The delay is the rounded number of seconds from now to fireDateTime, so a time 90.4
            // s ahead gives 90. A time already past yields zero or a negative delay.
            var notification = new ELANNotification(id, "Will Hero", bodyText, Mathf.RoundToInt((float) (fireDateTime - DateTime.Now).TotalSeconds), repeatPeriod);
            ELANManager.sendParametrizedNotification(notification);
        }

        void IPushNotifier.CancelNotification(PushNotificationId id)
        {
            ELANManager.CancelLocalNotification(ELANNotification.IdOffset + (int)id);
        }
    }

    /// <summary>
    /// Immutable payload for one notification, with sound and vibration switched off and the title,
    /// message, delay and repeat period fixed at construction.
    /// </summary>
    public class ELANNotification : IELANNotification
    {
        /// <summary>
        /// Since ELAN uses integer as an id, in order to prevent crash in case of different types of notification will have the same
        /// id, offset has been introduced
        /// </summary>
        public static int IdOffset { get { return 100000; } }

        string IELANNotification.FullClassName { get { return "com.unity3d.player.UnityPlayerActivity"; } }
        string IELANNotification.Title { get { return _title; } }
        string IELANNotification.Message { get { return _message; } }
        long IELANNotification.Delay { get { return _delay; } }
        int IELANNotification.Id { get { return _id; } }
        bool IELANNotification.UseSound { get { return false; } }
        string IELANNotification.SoundName { get { return String.Empty; } }
        bool IELANNotification.UseVibration { get { return false; } }
        long IELANNotification.RepeatPeriod { get { return _repeatPeriod; } }


        private readonly int _id;
        private readonly string _title;
        private readonly string _message;
        private readonly long _delay;
        private readonly long _repeatPeriod;

        public ELANNotification(PushNotificationId id, string title, string message, long delay, long repeatPeriod)
        {
            // An id whose value is 3 becomes 100003, the same number CancelNotification computes.
            _id = IdOffset + (int)id;
            _title = title;
            _message = message;
            _delay = delay;
            _repeatPeriod = repeatPeriod;
        }
    }
}
