/*
 * Throws a fan of knives. For the current level, Use spawns one projectile per entry of the
 * level's offset array, pairing each offset with the prefab at the same index, and plays a sound
 * unless sounds are off. Drop repeats the base drop three times.
 */
using System;
using Assets.Scripts.Services;
using UnityEngine;

namespace Assets.Scripts.Player.Weapons
{
    public sealed class Knives : Weapon
    {
        [SerializeField] private ThrowingKnifeShellScript _knifeProjectilePrefab;
        [SerializeField] private LevelParameters[] _levelParameters;
        [SerializeField] private AudioSource _audioSource;

        public override int MaxLevel
        {
            get { return _levelParameters.Length; }
        }

        public override WeaponType Type
        {
            get { return WeaponType.Knives; }
        }

        protected override void Start()
        {
            base.Start();
            // Start replaces the serialized audio source with the one found on this object.
            _audioSource = GetComponent<AudioSource>();
        }

        public override void Use() {
            if (Owner.StopShooting) {
                return;
            }
            // The loop runs over KnivesOffsets, so KnivesProjectiles needs at least as many
            // entries; with three offsets, knives 0, 1 and 2 are thrown.
            for (int i = 0; i <= _levelParameters[(int)Level-1].KnivesOffsets.Length - 1; i++) 
            {
                // Each knife keeps the rotation stored on its own prefab.
                Instantiate(_levelParameters[(int)Level-1].KnivesProjectiles[i], Owner.CachedTransform.position + _levelParameters[(int)Level-1].KnivesOffsets[i], _levelParameters[(int)Level-1].KnivesProjectiles[i].transform.rotation);
            }
            if (!GameData.Settings.IsSoundsTurnedOff)
            {
                _audioSource.Play();
            }
        }

        public override void Drop(Vector3 dropPosition)
        {
            // The base drop is called three times with the same position.
            for (int i = 0; i < 3; i++)
            {
                base.Drop(dropPosition);
            }
        }

        [Serializable]
        private sealed class LevelParameters
        {
            [SerializeField] private Vector3[] _knivesOffsets;
            [SerializeField] private ThrowingKnifeShellScript[] _knivesProjectiles;

            public ThrowingKnifeShellScript[] KnivesProjectiles
            {
                get { return _knivesProjectiles; }
            }

            public Vector3[] KnivesOffsets
            {
                get { return _knivesOffsets; }
            }
        }
    }
}
