/*
 * Base for player weapons. Each weapon has a Level observable starting at 0 and an IsActive flag
 * starting false, and toggling IsActive swaps between the held visual and the backpacked one.
 * Owner is set by Initialize and used by subclasses, which also supply Use, MaxLevel and Type.
 * Weapons of type None skip the visual swap entirely.
 */
using System;
using Assets.Scripts.Extentions;
using UnityEngine;

namespace Assets.Scripts.Player.Weapons
{
    public abstract class Weapon : MonoBehaviour
    {
        [SerializeField] private GameObject _active;
        [SerializeField] private GameObject _backpacked;
        [SerializeField] private WastedWeapon _wastedWeaponPrefab;

        private readonly Observable<int> _level = new Observable<int>(0);
        private readonly Observable<bool> _isActive = new Observable<bool>(false);

        protected CharacterController Owner { get; private set; }

        public Observable<int> Level
        {
            get { return _level; }
        }

        public Observable<bool> IsActive
        {
            get { return _isActive; }
        }

        protected virtual void Start()
        {
            if (Type != WeaponType.None) IsActive.Changed += IsActiveOnChanged;
        }

        protected virtual void OnDestroy()
        {
            if (Type != WeaponType.None) IsActive.Changed -= IsActiveOnChanged;
        }

        public abstract int MaxLevel { get; }
        public abstract WeaponType Type { get; }

        public virtual void Initialize(CharacterController owner)
        {
            Owner = owner;
        }

        public abstract void Use();

        /// <summary>
        /// Only spawns the thrown-away visual at the given point; nothing else about the weapon
        /// changes here.
        /// </summary>
        public virtual void Drop(Vector3 dropPosition)
        {
            Instantiate(_wastedWeaponPrefab, dropPosition, Quaternion.identity);
        }

        public virtual void AdjustColor(Color color)
        {
            _active.gameObject.GetComponent<SpriteRenderer>().color = color;
            _backpacked.gameObject.GetComponent<SpriteRenderer>().color = color;
        }

        /// <summary>
        /// Activation first tells the UI which weapon type was picked up, then shows the held
        /// sprite instead of the backpacked one.
        /// </summary>
        private void IsActiveOnChanged(bool value)
        {
            if (value)
            {
               MonoSingleton<GameController>.Instance.UIController.FindingAppear(Type);
                _active.SetActive(true);
                _backpacked.SetActive(false);
            }
            else
            {
                _active.SetActive(false);
                _backpacked.SetActive(true);
            }
        }
    }
}
