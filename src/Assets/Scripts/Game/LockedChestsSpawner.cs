/*
 * Decides whether a locked chest appears when asked, returning the chest prefab or null. Requests
 * are refused below a minimum session count and within 40 seconds of the last spawn. Until enough
 * tutorial chests are gathered, only the tutorial chest can appear. After that, one roll is
 * matched against odds per rarity that grow with the time since that rarity last spawned.
 */
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using Assets.Scripts.UI.LockedChests;
using UnityEngine;

namespace Assets.Scripts.Game
{
    public class LockedChestsSpawner : MonoSingleton<LockedChestsSpawner>
    {
        public GameObject RequestChest()
        {
            // Time.time counts seconds since startup and _previousSpawnTimestamp starts at 0, so
            // the first 40 seconds of play yield nothing.
            if (GameSettings.GameSessionsAmount.Value < _minRequiredSession
                || Time.time - _previousSpawnTimestamp < 40f)
            {
                return null;
            }

            var chestsGathered =
                GameData.LockedChests.GetGatheredLockedChestsCountByRarity(LockedChestRarity.Tutorial);
            if (chestsGathered < _maxTutorialChestsCount)
            {
                var desc = LockedChestsDescriptions.Instance[LockedChestRarity.Tutorial];
                if (Random.Range(0, 100) < desc.SpawnProbability)
                {
                    _previousSpawnTimestamp = Time.time;
                    return desc.ChestPrefab;
                }
                return null;
            }
            else
            {
                // One roll in 0..99 is shared across rarities and compared against running sums,
                // so the rarities split the range. With chances 10 and 5, rolls 0–9 pick the
                // first, 10–14 the second, and 15 or more return null.
                var randomValue = Random.Range(0, 100);
                var probability = 0.0f;
                foreach (LockedChestRarity rarity in System.Enum.GetValues(typeof(LockedChestRarity)))
                {
                    if (rarity == LockedChestRarity.Tutorial)
                    {
                        continue;
                    }

                    var desc = LockedChestsDescriptions.Instance[rarity];
                    // Elapsed time as a fraction of SpawnDelay, e.g. 600 s since the last spawn
                    // with a 1200 s delay gives 0.5.
                    var phaseCoef = ((float)(UnbiasedTime.Instance.Now() - GameData.LockedChests.GetPreviousSpawnDateTime(rarity, desc.SpawnDelay)).TotalSeconds / desc.SpawnDelay); //time phase coef
                    if ((float)(UnbiasedTime.Instance.Now() - GameData.LockedChests.GetPreviousSpawnDateTime(rarity, desc.SpawnDelay)).TotalSeconds < 300f)
                    {
                        phaseCoef = 0f;
                    }

                    // Scaled by the descriptor's PhaseCoef and capped at SpawnProbability. With
                    // PhaseCoef 2 and SpawnProbability 10, phase 0.5 gives 10 and phase 0.25 gives
                    // 5.
                    var spawnProb = Mathf.Min(desc.PhaseCoef * desc.SpawnProbability * phaseCoef, desc.SpawnProbability);
                    if (randomValue < spawnProb + probability)
                    {
                        _previousSpawnTimestamp = Time.time;
                        return desc.ChestPrefab;
                    }

                    probability += spawnProb;
                }
            }
            
            return null;
        }

        [SerializeField]
        private int _minRequiredSession;

        [SerializeField] 
        private int _maxTutorialChestsCount;

        private float _previousSpawnTimestamp;
    }
}
