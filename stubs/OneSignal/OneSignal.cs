// Stand-in for the OneSignal push SDK: records each posted notification in PostedNotifications and logs it.
using System;
using System.Collections.Generic;
using OneSignalPush.MiniJSON;
using UnityEngine;

public class OneSignal
{
    public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);
    public delegate void IdsAvailableCallback(string playerID, string pushToken);
    public delegate void OnPostNotificationSuccess(Dictionary<string, object> response);
    public delegate void OnPostNotificationFailure(Dictionary<string, object> response);

    public static readonly List<Dictionary<string, object>> PostedNotifications = new List<Dictionary<string, object>>();

    private static readonly string _playerId = Guid.NewGuid().ToString();

    public static void Init(string appId, string googleProjectNumber, NotificationReceived inNotificationDelegate, bool autoRegister)
    {
        Debug.Log("OneSignal: initialized for app " + appId);
    }

    public static void GetIdsAvailable(IdsAvailableCallback inIdsAvailableDelegate)
    {
        inIdsAvailableDelegate(_playerId, null);
    }

    public static void RegisterForPushNotifications()
    {
        Debug.Log("OneSignal: registered for push notifications");
    }

    public static void PostNotification(Dictionary<string, object> data, OnPostNotificationSuccess inOnPostNotificationSuccess, OnPostNotificationFailure inOnPostNotificationFailure)
    {
        PostedNotifications.Add(data);
        Debug.Log("OneSignal: notification posted " + Json.Serialize(data));
        inOnPostNotificationSuccess(new Dictionary<string, object> { { "id", Guid.NewGuid().ToString() }, { "recipients", 1 } });
    }
}
