/*
 * Reward window with a chest. On enable it schedules the close button and, after a separate delay,
 * grants either a weighted-random helmet the player has not collected or one of the first two
 * entries of Rewards. If the helmet was found in the character list, OnDisable calls GiveArmor for
 * it a second time, with true, and also stops both pending timers.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using UnityEngine;

namespace Assets.Scripts.UI.Windows.RewardWindows
{
	public sealed class AdRewardWindow : RewardWindow
	{
		[SerializeField]
		private GameObject _chest;
		[SerializeField]
		private float _closeButtonDelay;
		[SerializeField]
		private float _rewardsSpawnDelay;
		[SerializeField]
		private RectTransform _rewardsSpawnRect;
		[SerializeField]
		private int _firstRewardDroprate;

		[Header("Helmets")]
		[SerializeField]
		private float _helmetsDroprate;
		[SerializeField]
		private List<HelmetReward> _helmetRewards;
		[SerializeField]
		private HelmetBanner _helmetBanner;		
		
		private IEnumerator _coinsSpawnCoroutinePointer;
		private IEnumerator _closeButtonCoroutinePointer;
		private int _helmetIndex = -1;

		protected override void OnEnable()
		{
			base.OnEnable();
			_helmetIndex = -1;
			_chest.SetActive(true);
			_helmetBanner.gameObject.SetActive(false);
			CoroutinesHolder.AfterSeconds(ref _closeButtonCoroutinePointer, _closeButtonDelay, () =>
			{
				CloseButton.Show();
			});
			CoroutinesHolder.AfterSeconds(ref _coinsSpawnCoroutinePointer, _rewardsSpawnDelay, () =>
			{
				var availableRewards = _helmetRewards.Where(r => !GameData.Characters.Collected.Contains(r.HelmetId)).ToList();
				// Random.Range with ints excludes its upper bound, so the roll is 0..99 and
				// _helmetsDroprate acts as a percentage: 25 lets rolls 0..24 through, a 25%
				// chance. At least one uncollected helmet is also required.
				if (availableRewards.Count > 0 && Random.Range(0, 100) < _helmetsDroprate)
				{
					var droprateSum = 0;
					var roll = Random.Range(0, availableRewards.Sum(t => t.Droprate));
					foreach (var reward in availableRewards)
					{
						// Weighted pick: with droprates 10 and 30 the roll is 0..39; a roll of 25
						// misses [0,10), droprateSum becomes 10, and the roll lands in [10,40),
						// which selects the second helmet.
						if (roll >= droprateSum && roll < reward.Droprate + droprateSum)
						{
							_helmetBanner.Show(reward.HelmetId);

							_helmetIndex = GameController.Instance.CharacterList.ToList().FindIndex(c => c.Id == reward.HelmetId);
							if (_helmetIndex != -1)
							{
								GameController.Instance.ItemsManager.GiveArmor(_helmetIndex, false, "AdReward");
							}

							break;
						}
						droprateSum += reward.Droprate;
					}
				}
				else
				{
					// Picks index 0 with a _firstRewardDroprate percent chance, otherwise index 1.
					var reward = Rewards[Random.Range(0, 100) < _firstRewardDroprate ? 0 : 1];
					reward.RecalculateResourceAmount();
					DisplayReward(new List<RewardInformation>{ reward }, _rewardsSpawnRect);
				}
			});
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			_chest.SetActive(false);
			CoroutinesHolder.Stop(ref _closeButtonCoroutinePointer);
			CoroutinesHolder.Stop(ref _coinsSpawnCoroutinePointer);

			if (_helmetIndex != -1)
			{
				GameController.Instance.ItemsManager.GiveArmor(_helmetIndex, true, "AdReward");
			}
		}
	}
}
