using System;
using UnityEngine;

namespace Assets.Scripts.DailyQuests.Models
{
    /// <summary>
    /// One quest as data. Type says which events move its counter: Destroy counts the
    /// DestroyableObjectType objects destroyed in the DeathType ways (Any: every way), FindObject
    /// the AcquirableObjectType objects found, CompleteCombo the longest combo.
    /// </summary>
    [Serializable]
    public class DailyQuestDescription
    {
        [SerializeField] private int _id;
        [SerializeField] private string _title;
        [SerializeField] private QuestType _type;
        [SerializeField] private int _requiredCounterValue;
        [SerializeField] private DestroyableObjectType _destroyableObjectType;
        [SerializeField] private DeathType _deathType;
        [SerializeField] private AcquirableObjectType _acquirableObjectType;

        /// <summary>
        /// Saved in the slots: never change an existing quest's id.
        /// </summary>
        public int Id => _id;
        /// <summary>
        /// Localization key.
        /// </summary>
        public string Title => _title;
        public QuestType Type => _type;
        public int RequiredCounterValue => _requiredCounterValue;
        public DestroyableObjectType DestroyableObjectType => _destroyableObjectType;
        public DeathType DeathType => _deathType;
        public AcquirableObjectType AcquirableObjectType => _acquirableObjectType;
    }
}
