/*
 * Melee weapon whose stats come from per-level parameters indexed by Level minus one, so level 0
 * means the sword is not yet obtained. Initialize hooks the owner's attack event. Each attack then
 * plays the level animation and damages the struck monster directly; from level 2 it also opens a
 * swipe trigger for a short time, which hits other monsters and sets off TNT. While the sword is
 * active, its level damage is added to the owner's Damage, and a level change adjusts both that
 * bonus and the blade size.
 */
using System;
using System.Collections;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using UnityEngine;

namespace Assets.Scripts.Player.Weapons
{
    public sealed class Sword : Weapon
    {
        /// <summary>
        /// Inspector-set stats for one level; entry i describes level i + 1.
        /// </summary>
        [Serializable]
        private sealed class LevelParameters
        {
            [SerializeField] private int _damage;
            [SerializeField] private string _animationName;
            [SerializeField] private float _swipeDuration;
            public int Damage { get { return _damage; } }
            public string AnimationName { get { return _animationName; } }

            public float SwipeDuration
            {
                get { return _swipeDuration; }
            }
        }
        
        [SerializeField] private Animator _animator;
        [SerializeField] private CircleCollider2D _collider;
        [SerializeField] private LevelParameters[] _levelParameters;
        [SerializeField] private AudioSource _audioSource;
        [SerializeField] private GameObject _sword;
        /// <summary>
        /// Monster already hit directly by the current attack, so the swipe trigger does not damage
        /// it a second time.
        /// </summary>
        private Monster _attackTarget;
        
        /// <summary>
        /// Running timer that closes the swipe trigger, kept so that a new swipe can cancel it and
        /// restart the window.
        /// </summary>
        private IEnumerator _swipeStopper;

        public override int MaxLevel
        {
            get { return _levelParameters.Length; }
        }

        public override WeaponType Type
        {
            get { return WeaponType.Sword; }
        }

        protected override void Start()
        {
            base.Start();
            // The trigger stays off between swipes, so the blade only hits inside an attack
            // window.
            _collider.enabled = false;
            Level.Changing += LevelOnChanging;
            _audioSource = GetComponent<AudioSource>();
            IsActive.Changed += IsActiveOnChanged;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Level.Changing -= LevelOnChanging;
            IsActive.Changed -= IsActiveOnChanged;
            Owner.PerformedAttack -= OwnerOnPerformedAttack;
        }

        /// <summary>
        /// Reads the animation of the current level, so Level must be at least 1 here; the sound
        /// respects the settings switch.
        /// </summary>
        public override void Use()
        {
            CameraScript.Shake();
            _animator.Play(_levelParameters[(int)Level - 1].AnimationName);
            if (!GameData.Settings.IsSoundsTurnedOff)
            {
                _audioSource.Play();
            }
        }

        /// <summary>
        /// Subscribes to the owner's attacks; Owner is also what the damage bookkeeping and hit
        /// handlers below act on.
        /// </summary>
        public override void Initialize(CharacterController owner)
        {
            base.Initialize(owner);
            owner.PerformedAttack += OwnerOnPerformedAttack;
        }

        /// <summary>
        /// While active, only the difference in level damage is applied: with damages 10 and 15 for
        /// levels 1 and 2, going from 1 to 2 adds 5. The scale grows by 12% per level step, so
        /// going from 1 to 2 multiplies both the blade and the trigger radius by 1.12.
        /// </summary>
        private void LevelOnChanging(int currentLevel, int nextLevel)
        {
            if (IsActive)
            {
                Owner.Damage += _levelParameters[nextLevel - 1].Damage -
                                _levelParameters[currentLevel - 1].Damage;
            }

            // The size grows also while backpacked; the first level, obtained from 0, is the base size.
            if (currentLevel > 0)
            {
                float multiplier = 1f + (nextLevel - currentLevel) * 0.12f;
                _sword.transform.localScale *= multiplier;
                _collider.radius *= multiplier;
            }
        }

        /// <summary>
        /// Ignored while the sword is backpacked. The directly hit monster is remembered before the
        /// swipe opens, so OnTriggerEnter2D skips it once; level 1 gets no swipe.
        /// </summary>
        private void OwnerOnPerformedAttack(CharacterController characterController, Monster monster)
        {
            if (!IsActive) return;

            Use();
            if (monster != null)
            {
                monster.ReceiveDamage(Owner.gameObject, WeaponType.Sword, Owner.Damage, true);
            }

            _attackTarget = monster;

            if ((int) Level > 1)
            {
                ActivateSwipe(_levelParameters[(int)Level - 1].SwipeDuration);
            }
        }

        /// <summary>
        /// Enables the trigger and schedules it to close after the given seconds. A swipe during a
        /// running one cancels the old timer, so the window is measured from the latest attack.
        /// </summary>
        private void ActivateSwipe(float time)
        {
            _collider.enabled = true;
            if (_swipeStopper != null)
            {
                CoroutinesHolder.Instance.StopCoroutine(_swipeStopper);
            }

            _swipeStopper = CoroutinesHolder.Instance.AfterSeconds(time, () => { _collider.enabled = false; });
        }

        /// <summary>
        /// Adds the current level's damage on activation and removes the same amount on
        /// deactivation, so switching weapons leaves the owner's base damage unchanged.
        /// </summary>
        private void IsActiveOnChanged(bool isActive)
        {
            if (isActive) Owner.Damage += _levelParameters[(int)Level - 1].Damage;
            else Owner.Damage -= _levelParameters[(int)Level - 1].Damage;
        }

        /// <summary>
        /// The first trigger contact with the monster already hit directly only clears the marker,
        /// and any other monster takes the owner's current damage. TNT objects are told to go off
        /// through a Trig message.
        /// </summary>
        void OnTriggerEnter2D(Collider2D myTrigger)
        {
            if (myTrigger.gameObject.tag == "Monster")
            {
                var monster = myTrigger.gameObject.GetComponent<Monster>();
                if (monster == _attackTarget) _attackTarget = null;
                else monster.ReceiveDamage(Owner.gameObject, WeaponType.Sword, Owner.Damage, true);
            }
            else if (myTrigger.gameObject.tag == "Tnt")
            {
                myTrigger.gameObject.SendMessage("Trig");
            }
        }
    }
}
