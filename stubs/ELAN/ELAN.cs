// Stand-in for the ELAN local-notification plugin: records scheduled notifications in Scheduled, logs them and cancels them.
using System.Collections.Generic;
using Assets.Plugins.ELAN.Scripts;
using UnityEngine;

namespace Assets.Plugins.ELAN.Scripts
{
    public interface IELANNotification
    {
        string FullClassName { get; }
        string Title { get; }
        string Message { get; }
        long Delay { get; }
        int Id { get; }
        bool UseSound { get; }
        string SoundName { get; }
        bool UseVibration { get; }
        long RepeatPeriod { get; }
    }
}

public static class ELANManager
{
    public static readonly List<IELANNotification> Scheduled = new List<IELANNotification>();

    /// <summary>
    /// The plugin hands the notification to Android to fire after Delay; this stub only stores and
    /// logs it.
    /// </summary>
    public static void sendParametrizedNotification(IELANNotification notification)
    {
        Scheduled.Add(notification);
        Debug.Log("ELAN: notification " + notification.Id + " \"" + notification.Title + ": " + notification.Message +
                  "\" scheduled in " + notification.Delay + " s, repeating every " + notification.RepeatPeriod + " s");
    }

    public static void CancelLocalNotification(int id)
    {
        if (Scheduled.RemoveAll(n => n.Id == id) > 0)
            Debug.Log("ELAN: notification " + id + " cancelled");
    }
}
