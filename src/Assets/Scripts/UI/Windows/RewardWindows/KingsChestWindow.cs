/*
 * Runs the king's chest reward screen in two stages. Show plays the chest animator's current
 * animation and only then calls OpenChest. OpenChest decides whether to show the notification
 * reminder and the ad offer, adjusts coins for the first chests, and starts the Open animation.
 * After _rewardsSpawnDelay it hands the rewards to RewardWindow.DisplayReward. A finished rewarded
 * ad with ExpectedAdTag displays the same rewards again on top of the labels. ShowReminderBlock is
 * a separate entry that skips the chest. OnDisable cancels the pending reveal and the ad
 * subscription.
 */
using System.Collections;
using Assets.Scripts.Extentions;
using Assets.Scripts.Localization;
using Assets.Scripts.PushNotificationsSystem;
using Assets.Scripts.Services;
using Assets.Scripts.UI.Components;
using Assets.Scripts.Tutorial;
using GameAnalyticsSDK;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.Windows.RewardWindows
{
    public sealed class KingsChestWindow : RewardWindow
    {
        [SerializeField]
        private TextLocalizator _title;

        [SerializeField]
        private string _chestClosedTitle;

        [SerializeField]
        private string _chestOpenTitle;

        [SerializeField]
        private float _rewardsSpawnDelay;

        [SerializeField]
        private TextMeshProUGUI _nextRewardTimeLabel;

        [SerializeField]
        private GameObject _reminderBlock;

        [SerializeField]
        private GameObject _centralGroup;

        [SerializeField]
        private ButtonComponent _reminderYes;

        [SerializeField]
        private ButtonComponent _reminderNo;

        [SerializeField]
        private GameObject _header;

        [SerializeField]
        private Animator _chestAnimator;

        [SerializeField]
        private ButtonComponent _watchAdButton;

        [SerializeField]
        private RectTransform _rewardsSpawnRect;

        /// <summary>
        /// Handle of the delayed reward reveal started in OpenChest. OnDisable stops it through
        /// this handle, so no rewards spawn into a closed window.
        /// </summary>
        private IEnumerator _coinsSpawnCoroutinePointer;

        /// <summary>
        /// Tag passed to ShowRewardedAd and compared in AdManagerOnAdFinished, so finish events of
        /// other ads are ignored.
        /// </summary>
        private string ExpectedAdTag
        {
            get { return "DoubleKingsChestGold"; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            _reminderYes.Click += ReminderButtonOnClick;
            _reminderNo.Click += ReminderButtonOnClick;
            _watchAdButton.Click += WatchAdButtonOnClick;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            _reminderYes.Click -= ReminderButtonOnClick;
            _reminderNo.Click -= ReminderButtonOnClick;
            _watchAdButton.Click -= WatchAdButtonOnClick;

            // Drops a pending ad subscription, so an ad that finishes after the window closes
            // displays nothing here.
            AdManager.AdFinished -= AdManagerOnAdFinished;

            CoroutinesHolder.Stop(ref _coinsSpawnCoroutinePointer);
        }

        public override void Show()
        {
            base.Show();
            _chestAnimator.gameObject.SetActive(true);
            _centralGroup.SetActive(false);
            _title.SetLocalizationKey(_chestClosedTitle);
            _title.gameObject.SetActive(true);

            CoroutinesHolder.Instance.AfterNewAnimationComplete(_chestAnimator, () => OpenChest());
        }

        private void ReminderButtonOnClick(ButtonComponent buttonComponent)
        {
            if (buttonComponent == _reminderYes)
            {
                // OS popup
                MonoSingleton<PushNotifications>.Instance.AskForPermissions();

                // Do not ask user for permission for notifications anymore
                GameSettings.DontAskForNotification = true;

                // Schedule notifications for next day at this moment
                MonoSingleton<PushNotifications>.Instance.ScheduleNotifications(-1);
            }

            // Both buttons close the window; only the yes button also asks for permission and
            // schedules notifications.
            Hide(false);
        }

        private void OpenChest()
        {
            // The reminder needs all three conditions: a chest count above 0, notifications off,
            // and a player who has not pressed yes before. Example: with a count of 0 it is false
            // whatever the other two are.
            bool showReminderBlock = GameSettings.KingChestsAmount > 0 &&
                                     !MonoSingleton<PushNotifications>.Instance.AreNotificationsEnabled &&
                                     !GameSettings.DontAskForNotification;

            _reminderBlock.SetActive(showReminderBlock);

            // The ad offer needs a ready rewarded ad, and it stays hidden while the tutorial stage
            // is KingsShopComplete.
            _watchAdButton.gameObject.SetActive(MonoSingleton<AdManager>.Instance.IsRewardReady &&
                                                GameData.TutorialStage != TutorialStage.KingsShopComplete);

            foreach (var reward in Rewards)
            {
                reward.RecalculateResourceAmount();
                // For counts 0 and 1, the recalculated coin amount is replaced by
                // KingsChestStartCoinsReward; other resources keep their recalculated amounts.
                if (GameSettings.KingChestsAmount.Value < 2 &&
                    reward.ResourceType == ResourceType.Coins)
                {
                    reward.ResourceAmount = GameSettings.KingsChestStartCoinsReward;
                }
            }

            CoroutinesHolder.AfterSeconds(ref _coinsSpawnCoroutinePointer, _rewardsSpawnDelay, () =>
            {
                DisplayReward(Rewards, _rewardsSpawnRect);

                _title.SetLocalizationKey(_chestOpenTitle);

                // While the reminder is shown the close button stays hidden, so the player leaves
                // through a reminder button, which calls Hide.
                CloseButton.gameObject.SetActive(!showReminderBlock);
            });
			
			// Only counts 0 and 1 send a design event; higher counts send none.
			if (GameSettings.KingChestsAmount == 0)
			{
          		GameAnalytics.NewDesignEvent("FirstKingsChest");  		
            }
			else if (GameSettings.KingChestsAmount == 1)
			{
				GameAnalytics.NewDesignEvent("SecondKingsChest");  		
			}

            MonoSingleton<GameController>.Instance.ScheduleGift();
            // The label is filled now but is seen only once the central group appears, after the
            // Open animation completes.
            SetRemainingTime();
            _chestAnimator.Play("Open");
            CoroutinesHolder.Instance.AfterNewAnimationComplete(_chestAnimator, () =>
            {
                _centralGroup.SetActive(true);
            });
        }

        /// <summary>
        /// Maps the chest count to a localization key for the next reward time: 1 gives 3 minutes,
        /// 2 gives 30 minutes, 3 gives 2 hours, 4 or 5 give 3 hours, and above 5 gives 6 hours. A
        /// count of 0 or less leaves the text unchanged. Example: a count of 5 falls into the
        /// shared case with 4.
        /// </summary>
        private void SetRemainingTime()
        {
            if (GameSettings.KingChestsAmount > 5)
            {
                _nextRewardTimeLabel.text = LocalizationText.GetText("6 hours");
                return;
            }

            switch (GameSettings.KingChestsAmount)
            {
                case 1:
                    _nextRewardTimeLabel.text = LocalizationText.GetText("3 minutes");
                    break;
                case 2:
                    _nextRewardTimeLabel.text = LocalizationText.GetText("30 minutes");
                    break;
                case 3:
                    _nextRewardTimeLabel.text = LocalizationText.GetText("2 hours");
                    break;
                case 4:
                case 5:
                    _nextRewardTimeLabel.text = LocalizationText.GetText("3 hours");
                    break;
            }
        }

        /// <summary>
        /// Calls base.Show rather than this class's Show, so no chest animation, ad offer or reward
        /// reveal runs; only the reminder and the remaining time are shown.
        /// </summary>
        public void ShowReminderBlock()
        {
            base.Show();
            _chestAnimator.gameObject.SetActive(false);
            _watchAdButton.gameObject.SetActive(false);
            _centralGroup.SetActive(true);

            _reminderBlock.SetActive(true);

            _title.gameObject.SetActive(false);
            SetRemainingTime();
        }        
        
        private void WatchAdButtonOnClick(ButtonComponent buttonComponent)
        {
            // Subscribes before the ad starts so a quickly raised finish event is not missed, and
            // once only, whatever an earlier tap left subscribed.
            AdManager.AdFinished -= AdManagerOnAdFinished;
            AdManager.AdFinished += AdManagerOnAdFinished;
            MonoSingleton<AdManager>.Instance.ShowRewardedAd(ExpectedAdTag);
        }

        /// <summary>
        /// Events with another tag are ignored and leave the handler subscribed. The matching event
        /// unsubscribes first, then displays the rewards with doubling: the labels are not reset,
        /// the new elements add onto the values already shown, and RewardReceived is raised again.
        /// </summary>
        private void AdManagerOnAdFinished(string adTag)
        {
            if (adTag == ExpectedAdTag)
            {
                AdManager.AdFinished -= AdManagerOnAdFinished;

                DisplayReward(Rewards, _rewardsSpawnRect, true);
                _watchAdButton.gameObject.SetActive(false);
            }
        }
    }
}
