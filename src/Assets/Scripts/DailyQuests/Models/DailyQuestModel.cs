using Assets.Scripts.Services;

namespace Assets.Scripts.DailyQuests.Models
{
    /// <summary>
    /// A quest handed out to a slot. Its counter is saved under the quest's id.
    /// </summary>
    public class DailyQuestModel
    {
        public DailyQuestModel(DailyQuestDescription description)
        {
            Description = description;
            Counter = GameData.DailyQuests.GetModelProgressCounter(description.Id);
        }

        public DailyQuestDescription Description { get; private set; }

        public int Counter { get; private set; }

        public bool IsComplete
        {
            get { return Counter >= Description.RequiredCounterValue; }
        }

        /// <summary>
        /// True once the counter has moved since the current round started.
        /// </summary>
        public bool IsUpdated { get; set; }

        /// <summary>
        /// Completes the quest at once; the caller takes its price.
        /// </summary>
        public void PurchaseQuest()
        {
            RaiseCounter(Description.RequiredCounterValue);
        }

        /// <summary>
        /// Moves the counter up to value, capped at the required value; a lower value changes
        /// nothing.
        /// </summary>
        public void RaiseCounter(int value)
        {
            if (value > Description.RequiredCounterValue)
            {
                value = Description.RequiredCounterValue;
            }
            if (value <= Counter)
            {
                return;
            }

            Counter = value;
            GameData.DailyQuests.SetModelProgressCounter(Description.Id, Counter);
            IsUpdated = true;
        }
    }
}
