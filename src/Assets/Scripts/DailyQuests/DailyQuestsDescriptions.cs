using System.Collections.Generic;
using Assets.Scripts.DailyQuests.Models;
using Assets.Scripts.Extentions;
using UnityEngine;

namespace Assets.Scripts.DailyQuests
{
    /// <summary>
    /// The quests that can be handed out, and the wait between a claimed quest and its slot's next
    /// one.
    /// </summary>
    public class DailyQuestsDescriptions : SingletonResourcesAsset<DailyQuestsDescriptions>
    {
        [SerializeField]
        private float _secondsBetweenQuests;

        [SerializeField]
        private List<DailyQuestDescription> _descriptions;

        public float SecondsBetweenQuests
        {
            get { return _secondsBetweenQuests; }
        }

        public IEnumerable<DailyQuestDescription> Descriptions
        {
            get { return _descriptions; }
        }
    }
}
