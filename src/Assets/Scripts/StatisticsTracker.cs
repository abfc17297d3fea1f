/*
 * Reports game events to GameAnalytics: store purchases, rewards from three reward windows, and
 * ad-completion milestones. The static constructor subscribes all three handlers, so nothing is
 * tracked until the class is first used, which calling Initialize at startup guarantees.
 */
using Assets.Scripts.Services;
using Assets.Scripts.UI.Windows.RewardWindows;

using GameAnalyticsSDK;

using UnityEngine.Purchasing;

namespace Assets.Scripts
{
    public static class StatisticsTracker
    {
        static StatisticsTracker()
        {
            GameSettings.AdsCompleted.Changed += AdsCompletedOnChanged;
            RewardWindow.RewardReceived += RewardWindowOnRewardReceived;
            Purchaser.PurchaseSucceeded += PurchaserOnPurchaseSucceeded;
        }

        /// <summary>
        /// Called at the game's start; its first call runs the static constructor above.
        /// </summary>
        public static void Initialize()
        {
        }

        private static void PurchaserOnPurchaseSucceeded(Product product)
        {
            // localizedPrice is multiplied by 100 and truncated to an int, so a price of 1.99 is
            // reported as 199 in the product's ISO currency code.
            GameAnalytics.NewBusinessEvent(product.metadata.isoCurrencyCode, (int)(product.metadata.localizedPrice * 100), "Armor", product.definition.id, "cart");
        }

        private static void RewardWindowOnRewardReceived(System.Type type, System.Collections.Generic.List<RewardInformation> rewards)
        {
            // Only the three mapped window types are tracked; any other type leaves itemType empty
            // and returns before sending any event.
            string itemType = string.Empty;

            if (type == typeof(AdRewardWindow))
                itemType = "ADS_Reward";
            else if (type == typeof(KingsChestWindow))
                itemType = "Gift";
            else if (type == typeof(DailyQuestRewardWindow))
                itemType = "Quest";

            if (string.IsNullOrEmpty(itemType))
                return;

            foreach (var reward in rewards)
                GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, reward.ResourceType.ToString(), reward.ResourceAmount, itemType, reward.ResourceType.ToString());
        }

        private static void AdsCompletedOnChanged(int count)
        {
            // Only milestone counts send an event; for example, the 5th completed ad sends
            // AdsCompleted_5, while the 6th sends nothing.
            if (count == 1 || count == 5 || count == 10 || count == 20 || count == 50 || count == 100)
                GameAnalytics.NewDesignEvent("AdsCompleted_" + count);
        }
    }
}
