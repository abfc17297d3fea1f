// Stand-in for the GameAnalytics SDK: records each event in Events and logs it.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Complete
    }

    public enum GAResourceFlowType
    {
        Source,
        Sink
    }

    public static class GameAnalytics
    {
        public static readonly List<string> Events = new List<string>();

        public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
        {
            Record("Business " + currency + " " + amount + " " + itemType + " " + itemId + " " + cartType);
        }

        public static void NewDesignEvent(string eventName)
        {
            Record("Design " + eventName);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Record("Design " + eventName + " " + eventValue.ToString(CultureInfo.InvariantCulture));
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, int score)
        {
            Record("Progression " + progressionStatus + " " + progression01 + " " + score);
        }

        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            Record("Resource " + flowType + " " + currency + " " + amount.ToString(CultureInfo.InvariantCulture) + " " + itemType + " " + itemId);
        }

        private static void Record(string gameEvent)
        {
            Events.Add(gameEvent);
            Debug.Log("GameAnalytics: " + gameEvent);
        }
    }
}
