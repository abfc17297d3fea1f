/*
 * Throws axe projectiles from the owner's position and limits how many can be out at once. It
 * cycles through the current level's prefab array. Use reads the parameters at index Level-1, so
 * Level is expected to run from 1 to MaxLevel. Each spawned axe gets a callback that lowers the
 * out-count when the axe reports back. When that count reaches zero, the prefab cycle starts again
 * from its first entry.
 */
using System;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using UnityEngine;

namespace Assets.Scripts.Player.Weapons.Axes
{
    public sealed class Axe : Weapon
    {
        [SerializeField] private Vector3 _axeOffset;
        [SerializeField] private LevelParameters[] _levelParameters;

        private bool _isOnCooldown;
        private int _curProjectiles;
        private int _curProjectileNum;
        private int _maxProjectiles;

        public override int MaxLevel
        {
            // One level per configured entry, so an empty array gives a maximum level of zero.
            get { return _levelParameters.Length; }
        }

        public override WeaponType Type
        {
            get { return WeaponType.Axe; }
        }

        public override void Use() {
            // Nothing is thrown while the owner has shooting stopped, or while the count of axes
            // not yet reported back has reached this level's MaxProjectiles.
            if (Owner.StopShooting || _curProjectiles >= _levelParameters[(int)Level-1].MaxProjectiles) {
                return;
            }

            AxeProjectile prefab = _levelParameters[(int)Level-1].AxeProjectilePrefab[_curProjectileNum];

            AxeProjectile axeProjectile = Instantiate(prefab, Owner.CachedTransform.position + _axeOffset, prefab.transform.rotation);
            if (axeProjectile != null)
            {
                // The callback floors the count at zero, so an extra report cannot drive it
                // negative, and it resets the prefab cycle once every axe is back.
                axeProjectile.Initialize(Owner, (AxeProjectile caughtAxe) => {
                    if (_curProjectiles > 0) {
                        _curProjectiles --;
                    }

                    if (_curProjectiles == 0) {
                        _curProjectileNum = 0;
                    }
                });
            }

            _curProjectiles ++;
            // Advances the prefab index and wraps to zero after the last entry; with three prefabs
            // the throws use 0, 1, 2, 0 and so on.
            if (_curProjectileNum < _levelParameters [(int)Level-1].AxeProjectilePrefab.Length - 1) {
                _curProjectileNum ++;
            } else {
                _curProjectileNum = 0;
            }
        }

        [Serializable]
        private sealed class LevelParameters
        {
            [SerializeField] private AxeProjectile[] _axeProjectilePrefab;
            [SerializeField] private int _maxProjectiles;

            public AxeProjectile[] AxeProjectilePrefab
            {
                get { return _axeProjectilePrefab; }
            }

            public int MaxProjectiles
            {
                get { return _maxProjectiles; }
            }
        }
    }
}
