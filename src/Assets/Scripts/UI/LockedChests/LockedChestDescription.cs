/*
 * Holds the inspector-set data for one chest rarity as read-only properties. This covers its look,
 * unlock price and unlock time in seconds, star reward, helmet pool, spawn settings and open
 * animation. The two helmet pickers choose the reward when a chest is opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using UnityEngine;

namespace Assets.Scripts.UI.LockedChests
{
    [Serializable]
    public class LockedChestDescription
    {
        [SerializeField] private LockedChestRarity _type;
        [SerializeField] private string _title;
        [SerializeField] private string _titleShort;
        [SerializeField] private Sprite _chestSprite;
        [SerializeField] private GameObject _chestPrefab;
        [SerializeField] private int _unlockPrice;
        [SerializeField] private float _unlockTime;
        [SerializeField] private List<CharacterController> _helmets;
        [SerializeField] private int _starsCount;
        [SerializeField] private int _spawnDelay;
        [SerializeField] private float _spawnProbability;
        [SerializeField] private float[] _phaseSpawnCoefs;
        [SerializeField] private string _openAnimation;

        public LockedChestRarity Type => _type;
        public string Title => _title;
        public string TitleShort => _titleShort;
        public Sprite ChestSprite => _chestSprite;
        public GameObject ChestPrefab => _chestPrefab;
        public int UnlockPrice => _unlockPrice;
        public float UnlockTime => _unlockTime;
        public IEnumerable<CharacterController> Helmets => _helmets;
        public int StarsCount => _starsCount;
        public int SpawnDelay => _spawnDelay;
        public float SpawnProbability => _spawnProbability;
        /// <summary>
        /// Indexed by the controller's current phase, so the array needs an entry for every phase
        /// the game reaches.
        /// </summary>
        public float PhaseCoef => _phaseSpawnCoefs[MonoSingleton<GameController>.Instance.Phase];
        public string OpenAnimation => _openAnimation;

        public CharacterController GetRandomHelmet()
        {
            // The integer Random.Range excludes its upper bound, so each helmet is equally likely.
            // An empty list makes the index access throw.
            return _helmets[UnityEngine.Random.Range(0, _helmets.Count)];
        }

        public CharacterController TryGetNewHelmet()
        {
            // Helmets the player has not collected. When none remain, any helmet is returned,
            // which may be a duplicate.
            var candidates = _helmets.Where(c => !GameData.Characters.Collected.Contains(c.Id)).ToList();

            return candidates.Count > 0
                ? candidates[UnityEngine.Random.Range(0, candidates.Count)]
                : GetRandomHelmet();
        }
    }
}
