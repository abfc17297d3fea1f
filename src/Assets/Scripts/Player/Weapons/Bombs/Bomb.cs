/*
 * Lets its owner place two kinds of bombs. A thrown bomb comes from Use, which also fires whenever
 * the owner performs an attack while this weapon is active. A dropped bomb comes from TryToDrop,
 * limited to one per jump. Both go through SpawnBomb, which picks the explosion timeout by prefab,
 * passes the current level's explosion offsets and schedules destruction after _bombLifetime. The
 * jump and attack handlers are subscribed in Initialize and removed in OnDestroy through Owner, so
 * OnDestroy relies on Initialize having set it.
 */
using System;
using Assets.Scripts.Services;
using UnityEngine;

namespace Assets.Scripts.Player.Weapons.Bombs
{
    public sealed class Bomb : Weapon
    {
        [SerializeField] private ThrowableBomb _throwableBombPrefab;
        [SerializeField] private DroppableBomb _droppableBombPrefab;
        [SerializeField] private float _droppableBombExplosionTimeout;
        [SerializeField] private float _throwableBombExplosionTimeout;
        [SerializeField] private float _bombLifetime;
        [SerializeField] private Vector3 _offset;
        [SerializeField] private LevelParameters[] _levelParameters;

        /// <summary>
        /// Set by each drop and cleared by each owner jump, so only one droppable bomb can be
        /// placed between jumps.
        /// </summary>
        private bool _isDroppableBombOnCooldown;

        public override int MaxLevel
        {
            get { return _levelParameters.Length; }
        }

        public override WeaponType Type
        {
            get { return WeaponType.Bomb; }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Owner.Jumped -= OwnerOnJumped;
            Owner.PerformedAttack -= OwnerOnPerformedAttack;
        }

        public override void Initialize(CharacterController owner)
        {
            base.Initialize(owner);
            owner.Jumped += OwnerOnJumped;
            owner.PerformedAttack += OwnerOnPerformedAttack;
        }

        private void OwnerOnJumped(CharacterController characterController)
        {
            _isDroppableBombOnCooldown = false;
        }

        private BombProjectile SpawnBomb(BombProjectile prefab, Vector3 zOffset)
        {
            // The thrown bomb is placed 0.5 lower on z than a dropped bomb spawned at the same
            // spot.
            var bomb = Instantiate(prefab, Owner.CachedTransform.position + _offset + zOffset, Quaternion.identity);
            if (bomb != null)
            {
                // Prefab identity decides the timeout: the droppable prefab gets
                // _droppableBombExplosionTimeout and any other prefab the throwable one. The
                // offsets come from the level at index Level-1.
                bomb.SetupExplosion(Owner, prefab == _droppableBombPrefab ? _droppableBombExplosionTimeout : _throwableBombExplosionTimeout,
                    _levelParameters[(int)Level-1].ExplosionTimeOffsets);
                // The object is destroyed after _bombLifetime whether or not its explosions have
                // fired; the scheduled callbacks in BombProjectile skip a bomb that is already
                // gone.
                Destroy (bomb.gameObject, _bombLifetime);
            }
            return bomb;
        }

        public override void Use() {
            SpawnBomb(_throwableBombPrefab, new Vector3(0f, 0f, -0.5f));
        }

        [Serializable]
        private sealed class LevelParameters
        {
            [SerializeField] private float[] _explosionTimeOffsets;

            public float[] ExplosionTimeOffsets
            {
                get { return _explosionTimeOffsets; }
            }
        }

        private void OwnerOnPerformedAttack(CharacterController characterController, Monster monster)
        {
            // Attacks made while this weapon is not active throw nothing.
            if (!(bool)IsActive)
            {
                return;
            }
            Use();
        }

        public void TryToDrop()
        {
            if (_isDroppableBombOnCooldown)
            {
                return;
            }

            _isDroppableBombOnCooldown = true;
            SpawnBomb(_droppableBombPrefab, Vector3.zero);
        }
    }
}
