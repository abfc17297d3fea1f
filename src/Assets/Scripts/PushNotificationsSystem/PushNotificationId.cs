/*
 * Serializable push notification identifiers. Each carries an explicit number, so reordering the
 * members does not change their values.
 */
using System;

namespace Assets.Scripts.PushNotificationsSystem
{
    [Serializable]
    public enum PushNotificationId
    {
        // Do not change IDs
        FirstKingsRewardNotification = 0,
        SecondKingsRewardNotification = 1,
        ThirdKingsRewardNotification = 2,
        PrincessStolenNotification = 3,
        GetBackToGameNotification = 4,
        LockedChestUnlocked = 5
    }
}
