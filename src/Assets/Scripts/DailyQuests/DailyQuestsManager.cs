using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.DailyQuests.Models;
using Assets.Scripts.Services;
using Assets.Scripts.UI;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.DailyQuests
{
    /// <summary>
    /// Hands out quests to the slots kept in GameData.DailyQuests and counts their progress from
    /// the game's events. An empty slot gets a quest not used before once its next-quest time has
    /// come; when every quest has been used, all but the current ones can come again.
    /// </summary>
    public static class DailyQuestsManager
    {
        public const int MaxDailyQuestsCount = 3;

        private static readonly DailyQuestModel[] _models = new DailyQuestModel[MaxDailyQuestsCount];

        static DailyQuestsManager()
        {
            Monster.Died += MonsterOnDied;
            BoulderScript.Destroyed += BoulderScriptOnDestroyed;
            WeaponItem.Opened += WeaponItemOnOpened;
            Combo.Points.Changed += ComboPointsOnChanged;
            GameController.RoundStarted += GameControllerOnRoundStarted;
        }

        public static float SecondsBetweenQuests
        {
            get { return DailyQuestsDescriptions.Instance.SecondsBetweenQuests; }
        }

        /// <summary>
        /// One entry per slot, null while the slot waits for its next quest. A slot keeps the same
        /// model object until its quest is finished or discarded.
        /// </summary>
        public static IEnumerable<DailyQuestModel> DailyQuestsModels
        {
            get
            {
                for (var i = 0; i < MaxDailyQuestsCount; i++)
                {
                    UpdateSlot(i);
                }
                return _models;
            }
        }

        public static bool AreQuestsAvailable
        {
            get { return DailyQuestsModels.Any(m => m != null); }
        }

        /// <summary>
        /// The quest in the slot has been claimed: the slot waits SecondsBetweenQuests for its
        /// next quest.
        /// </summary>
        public static void FinilizeQuest(int index)
        {
            ClearSlot(index, UnbiasedTime.Instance.Now().AddSeconds(SecondsBetweenQuests));
        }

        /// <summary>
        /// Drops the slot's quest or its wait, so the slot gets a new quest at once.
        /// </summary>
        public static void Discard(int index)
        {
            ClearSlot(index, UnbiasedTime.Instance.Now());
        }

        private static void ClearSlot(int index, DateTime nextQuestTime)
        {
            var id = GameData.DailyQuests.GetQuestId(index);
            if (id != -1)
            {
                GameData.DailyQuests.DeleteModelProgressCounter(id);
                GameData.DailyQuests.SetQuestId(index, -1);
            }
            GameData.DailyQuests.SetNextDailyQuestDateTime(index, nextQuestTime);
            _models[index] = null;
        }

        private static void UpdateSlot(int index)
        {
            var id = GameData.DailyQuests.GetQuestId(index);
            var description = DailyQuestsDescriptions.Instance.Descriptions.FirstOrDefault(d => d.Id == id);
            if (description == null)
            {
                _models[index] = null;
                if (GameData.DailyQuests.GetNextDailyQuestDateTime(index) > UnbiasedTime.Instance.Now())
                {
                    return;
                }

                description = TakeNewDescription();
                if (description == null)
                {
                    return;
                }
                GameData.DailyQuests.SetQuestId(index, description.Id);
            }

            if (_models[index] == null || _models[index].Description != description)
            {
                _models[index] = new DailyQuestModel(description);
            }
        }

        private static DailyQuestDescription TakeNewDescription()
        {
            var descriptions = DailyQuestsDescriptions.Instance.Descriptions;
            var unavailableIds = GameData.DailyQuests.UnavailableQuestIds.ToList();
            var candidates = descriptions.Where(d => !unavailableIds.Contains(d.Id)).ToList();
            if (candidates.Count == 0)
            {
                // Every quest has been used: the used list starts again from the current ones.
                var currentIds = Enumerable.Range(0, MaxDailyQuestsCount).Select(GameData.DailyQuests.GetQuestId).ToList();
                GameData.DailyQuests.UnavailableQuestIds = currentIds;
                candidates = descriptions.Where(d => !currentIds.Contains(d.Id)).ToList();
            }
            return candidates.Count == 0 ? null : candidates[Random.Range(0, candidates.Count)];
        }

        private static IEnumerable<DailyQuestModel> GetModels(QuestType questType)
        {
            return DailyQuestsModels.Where(m => m != null && m.Description.Type == questType).ToList();
        }

        /// <summary>
        /// A boss is a Boss; an orc is a ShieldOrc when it has a shield and an ArmedOrc when it
        /// carries an axe or a club. An orc that is neither counts only for quests on any Orc.
        /// </summary>
        private static bool IsOfType(Monster monster, DestroyableObjectType type)
        {
            if (monster.IsBoss)
            {
                return (type & DestroyableObjectType.Boss) != 0;
            }

            var kind = DestroyableObjectType.Undefined;
            if (monster.Shield != null)
            {
                kind |= DestroyableObjectType.ShieldOrc;
            }
            if (monster.IsAxeWeapon || monster.IsClubWeapon)
            {
                kind |= DestroyableObjectType.ArmedOrc;
            }
            return kind == DestroyableObjectType.Undefined
                ? (type & DestroyableObjectType.Orc) == DestroyableObjectType.Orc
                : (type & kind) != 0;
        }

        private static void MonsterOnDied(Monster monster, GameObject source, DeathType deathType)
        {
            foreach (var model in GetModels(QuestType.Destroy))
            {
                var description = model.Description;
                if (IsOfType(monster, description.DestroyableObjectType)
                    && (description.DeathType == DeathType.Any || (description.DeathType & deathType) != 0))
                {
                    model.RaiseCounter(model.Counter + 1);
                }
            }
        }

        private static void BoulderScriptOnDestroyed(BoulderScript boulder)
        {
            foreach (var model in GetModels(QuestType.Destroy))
            {
                if ((model.Description.DestroyableObjectType & DestroyableObjectType.VolcanoStoneBlock) != 0)
                {
                    model.RaiseCounter(model.Counter + 1);
                }
            }
        }

        private static void WeaponItemOnOpened(CharacterController characterController, AcquirableObjectType objectType)
        {
            foreach (var model in GetModels(QuestType.FindObject))
            {
                if ((model.Description.AcquirableObjectType & objectType) != 0)
                {
                    model.RaiseCounter(model.Counter + 1);
                }
            }
        }

        /// <summary>
        /// A combo quest's counter is the longest combo reached.
        /// </summary>
        private static void ComboPointsOnChanged(int points)
        {
            foreach (var model in GetModels(QuestType.CompleteCombo))
            {
                model.RaiseCounter(points);
            }
        }

        private static void GameControllerOnRoundStarted()
        {
            foreach (var model in _models.Where(m => m != null))
            {
                model.IsUpdated = false;
            }
        }
    }
}
