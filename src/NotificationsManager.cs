/*
 * Registers with OneSignal at start and, on request, schedules a push to this same device
 * GameController.GiftInterval seconds later. The device's player ID arrives asynchronously in
 * IdsAvailable and has to be there before scheduling.
 */
using System;
using System.Collections.Generic;
using OneSignalPush.MiniJSON;
using UnityEngine;

public class NotificationsManager : MonoBehaviour
{
    private bool _isNotificationsEnebled;
    public GameController GameController;
    private string _userId;
    private string _pushToken;
    private static string oneSignalDebugMessage;

    void Start()
    {
        OneSignal.Init("YOUR_ONESIGNAL_APP_ID","YOUR_GOOGLE_PROJECT_NUMBER", HandleNotification, false);
        OneSignal.GetIdsAvailable(IdsAvailable);

    }

    private static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive)
    {
    }

    void IdsAvailable(string userID, string pushToken)
    {
        _userId = userID;
        _pushToken = pushToken;
    }

    public void ScheduleNotificationIOS()
    {
        OneSignal.RegisterForPushNotifications();
        ScheduleLocalNotification();
    }
    
    void ScheduleLocalNotification(bool isRetry = false)
    {
        var notification = new Dictionary<string, object>();
        notification["contents"] = new Dictionary<string, string>()
        {
            {"en", "King has sent you a reward for your bravery!"},
            {"ru", "Король прислал тебе награду за твою храбрость!"} 
        };
        // Targets only this player. _userId is null until IdsAvailable has run.
        notification["include_player_ids"] = new List<string>() { _userId };
        // The "U" format writes the send time as a full universal date and time.
        notification["send_after"] = DateTime.Now.ToUniversalTime().AddSeconds(GameController.GiftInterval).ToString("U");
        OneSignal.PostNotification(notification, (responseSuccess) =>
        {
            oneSignalDebugMessage = "Notification posted successful!\n" + Json.Serialize(responseSuccess);
        },
            (responseFailure) =>
            {
                oneSignalDebugMessage = "Notification failed to post:\n" + Json.Serialize(responseFailure);
                // Retries once. A second failure only updates the debug message.
                if (!isRetry) ScheduleLocalNotification(true);
            });
    }

    public bool CheckNotificationsEnebled()
    {
        // Always reports enabled. _isNotificationsEnebled is never read.
        return true;
    }
}
