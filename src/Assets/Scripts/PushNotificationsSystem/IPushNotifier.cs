/*
 * Contract for push notifications: set up, request permission, schedule by id with an optional
 * repeat period that defaults to zero, and cancel.
 */
using System;

namespace Assets.Scripts.PushNotificationsSystem
{
    public interface IPushNotifier
    {
        bool AreNotificationsEnabled { get; }

        void Initialize();
        void AskForPermissions();
        void RegisterNotification(PushNotificationId id, string bodyText, DateTime fireDateTime, long repeatPeriod = 0);
        void CancelNotification(PushNotificationId id);
    }
}
