/*
 * Quest reward window with two chests. The left chest is always offered; the right one appears
 * only when a rewarded ad is ready and the tutorial is not at the QuestsInProgress stage. The
 * first chest clicked receives the rewards (the tutorial list during that stage), the other button
 * is turned off, the callback passed to Show runs once, and the close button follows after a
 * delay. When an ad finishes with the DoubleQuestReward tag, Rewards are shown again at the chest
 * the player did not open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using Assets.Scripts.Tutorial;
using Assets.Scripts.UI.Components;
using UnityEngine;

namespace Assets.Scripts.UI.Windows.RewardWindows
{
	public sealed class DailyQuestRewardWindow : RewardWindow
	{
		[SerializeField]
		private List<RewardInformation> _tutorialRewards;
		[SerializeField]
		private float _openButtonsDelay;
		[SerializeField]
		private float _closeButtonDelay;
		[SerializeField]
		private float _rewardsSpawnDelay;
		[SerializeField]
		private OpenQuestChestButton _openQuestChestButtonLeft;
		[SerializeField]
		private OpenQuestChestButton _openQuestChestButtonRight;
		[SerializeField]
		private GameObject _leftChestBlock;
		[SerializeField]
		private GameObject _rightChestBlock;
		[SerializeField]
		private RectTransform _leftRewardSpawnRect;
		[SerializeField]
		private RectTransform _rightRewardSpawnRect;
		private IEnumerator _chestCoroutinePointer;
		private IEnumerator _closeButtonCoroutinePointer;
		private const string ExpectedAdTag = "DoubleQuestReward";
		private Action _callback;
		/// <summary>
		/// Defaults to true, so an ad that finishes before any chest click sends its rewards to the
		/// right chest.
		/// </summary>
		private bool _isUserOpenedLeftChest = true;

		protected override void OnEnable()
		{
			base.OnEnable();
			_leftChestBlock.SetActive(true);
			_rightChestBlock.SetActive(AdManager.Instance.IsRewardReady && GameData.TutorialStage != TutorialStage.QuestsInProgress);
			_openQuestChestButtonLeft.Hide(true);
			_openQuestChestButtonRight.Hide(true);
			CoroutinesHolder.AfterSeconds(ref _chestCoroutinePointer, _openButtonsDelay, () =>
			{
				_openQuestChestButtonLeft.ShowState(true);
				_openQuestChestButtonRight.ShowState(true);
			});
			_openQuestChestButtonLeft.Click += OpenQuestChestButtonOnClick;
			_openQuestChestButtonRight.Click += OpenQuestChestButtonOnClick;
			AdManager.AdFinished += AdManagerOnAdFinished;
		}

		private void OpenQuestChestButtonOnClick(ButtonComponent buttonComponent)
		{
			// Unsubscribing both buttons first means only the first click counts; a later click on
			// either chest does nothing.
			_openQuestChestButtonLeft.Click -= OpenQuestChestButtonOnClick;
			_openQuestChestButtonRight.Click -= OpenQuestChestButtonOnClick;
			_isUserOpenedLeftChest = buttonComponent == _openQuestChestButtonLeft;
			// Amounts are recalculated on each click, before the delayed display reads them.
			var rewards = GameData.TutorialStage == TutorialStage.QuestsInProgress ?
				_tutorialRewards : Rewards;
			foreach (var reward in rewards)
			{
				reward.RecalculateResourceAmount();
			}
			if (_isUserOpenedLeftChest)
			{
				_openQuestChestButtonRight.ShowState(false);
				MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(_rewardsSpawnDelay, () => DisplayReward(rewards, _leftRewardSpawnRect));
			}
			else
			{
				_openQuestChestButtonLeft.ShowState(false);
				MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(_rewardsSpawnDelay, () =>	DisplayReward(rewards, _rightRewardSpawnRect));
			}
			// Cleared after the call, so the Show callback runs at most once for each Show.
			_callback.SafeInvoke();
			_callback = null;
			CoroutinesHolder.AfterSeconds(ref _closeButtonCoroutinePointer, _closeButtonDelay, () =>
			{
				CloseButton.Show();
			});
		}

		public void Show(Action callback)
		{
			_callback = callback;
			Show();
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			CoroutinesHolder.Stop(ref _chestCoroutinePointer);
			CoroutinesHolder.Stop(ref _closeButtonCoroutinePointer);
			// Removed here as well, because a disable before any click leaves both subscriptions
			// in place.
			_openQuestChestButtonLeft.Click -= OpenQuestChestButtonOnClick;
			_openQuestChestButtonRight.Click -= OpenQuestChestButtonOnClick;
			AdManager.AdFinished -= AdManagerOnAdFinished;
		}

		private void AdManagerOnAdFinished(string adTag)
		{
			if (adTag == ExpectedAdTag)
			{
				MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(_rewardsSpawnDelay, () =>
				{
					foreach (var reward in Rewards)
					{
						reward.RecalculateResourceAmount();
					}
					// The doubled rewards go to the spawn area of the chest the player did not
					// open: after the left chest was opened, they go to the right one.
					DisplayReward(Rewards, _isUserOpenedLeftChest ? _rightRewardSpawnRect : _leftRewardSpawnRect, true);
				});
			}
		}
	}
}
