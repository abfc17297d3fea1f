/*
 * Base for reward screens that animate rewards into per-resource labels. DisplayReward resets the
 * matching labels, then spawns resource elements for each reward in turn. Each element, on
 * arrival, adds its amount to the label of its resource type, so labels count up as elements land.
 * ExecuteForLabel finds labels by ResourceType. Enabling the window hides the labels; disabling
 * zeroes and hides them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Effects;
using UnityEngine;

namespace Assets.Scripts.UI.Windows.RewardWindows
{
    public abstract class RewardWindow : Window
    {
        /// <summary>
        /// Raised once per DisplayReward call with the concrete window type, immediately rather
        /// than after the elements arrive.
        /// </summary>
        public static event Action<Type, List<RewardInformation>> RewardReceived;

        [SerializeField]
        private List<ResourceLabel> _rewardLabels;

        [SerializeField]
        private List<RewardInformation> _rewards;

        [SerializeField]
        private float _rewardSpawnInterval;

        protected List<RewardInformation> Rewards
        {
            get { return _rewards; }
        }

        protected void DisplayReward(List<RewardInformation> rewards, RectTransform spawnRect, bool doubleCurrentReward = false)
        {
            UiAudioManager.UiAudioInstance.PlayKingChest();
            
            foreach (var reward in rewards)
            {
                // With doubling, the labels keep their values and the new elements add onto them.
                if (!doubleCurrentReward)
                {
                    ExecuteForLabel(reward.ResourceType, label => label.Value = 0);
                }
            }

            CoroutinesHolder.Instance.AfterSeconds(0.1f, () =>
            {
                for (var i = 0; i < rewards.Count; i++)
                {
                    // Copied into a local, so each delayed action keeps its own reward instead of
                    // reading the shared loop index later.
                    var reward = rewards[i];

                    // Staggers the rewards after the 0.1 s wait. With an interval of 0.3 and three
                    // rewards, they start at 0, 0.3 and 0.6 seconds; the first runs at once.
                    var resourceLabelDelay = _rewardSpawnInterval * i;

                    Action resourceLabelAction = () =>
                    {
                        ExecuteForLabel(reward.ResourceType, label =>
                        {
                            foreach (var resourceElement in ResourcesSpawner.SpawnResourceElements(reward.ResourceType, reward.ResourceAmount, reward.ElementCapacity, spawnRect))
                            {
                                resourceElement.Arrived += ResourceElementOnArrived;
                            }

                            // A reward of zero leaves its label hidden. A reward with no matching
                            // label logs an error and spawns no elements.
                            label.gameObject.SetActive(reward.ResourceAmount > 0);
                        });
                    };

                    if (resourceLabelDelay > 0)
                    {
                        CoroutinesHolder.Instance.AfterSeconds(resourceLabelDelay, resourceLabelAction);
                    }
                    else
                    {
                        resourceLabelAction.SafeInvoke();
                    }
                }
            });

            RewardReceived.SafeInvoke(GetType(), rewards);
        }

        private void ResourceElementOnArrived(ResourceElement resourceElement, int amount)
        {
            resourceElement.Arrived -= ResourceElementOnArrived;

            ExecuteForLabel(resourceElement.ResourceType, label => label.Value += amount);
        }

        private void ExecuteForLabel(ResourceType resourceType, Action<ResourceLabel> action)
        {
            // When several labels share a type, only the first is used.
            var rewardLabel = _rewardLabels.FirstOrDefault(rl => rl.ResourceType == resourceType);
            if (rewardLabel == null)
            {
                Debug.LogError(string.Format("Unable to find ResourceLabel for resource '{0}' for window '{1}'", resourceType, GetType().Name));
                return;
            }

            action.SafeInvoke(rewardLabel);
        }

        protected virtual void OnEnable()
        {
            foreach (var rewardLabel in _rewardLabels)
            {
                rewardLabel.gameObject.SetActive(false);
            }

            CloseButton.Hide(true);
            UiAudioManager.UiAudioInstance.PlayNewScreenAppear();
        }

        protected virtual void OnDisable()
        {
            CloseButton.Hide(true);

            foreach (var rewardLabel in _rewardLabels)
            {
                rewardLabel.Value = 0;
                rewardLabel.gameObject.SetActive(false);
            }
        }
    }
}
