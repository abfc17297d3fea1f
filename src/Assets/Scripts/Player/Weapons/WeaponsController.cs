/*
 * Owns the player's fixed list of weapons and decides which one is active. Setting Active clears
 * IsActive on the old weapon before setting it on the new one, and that flag drives each weapon's
 * visuals and damage bonus. The first listed weapon becomes active on Start. Lookups by type take
 * the first matching weapon and log an error when none matches.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Player.Weapons
{
    public class WeaponsController : MonoBehaviour, IEnumerable<Weapon>
    {
        [SerializeField] private List<Weapon> _weapons;

        private Weapon _active;


        public IEnumerable<WeaponType> AvailableWeaponTypes
        {
            get { return _weapons.Select(w => w.Type); }
        }

        public Weapon Active
        {
            get { return _active; }
            // Deactivating first keeps just one weapon's damage bonus applied at a time; assigning
            // the weapon that is already active toggles it off and back on.
            set
            {
                if (_active != null) _active.IsActive.Value = false;
                _active = value;
                if (_active != null) _active.IsActive.Value = true;
            }
        }

        private void Start()
        {
            Active = _weapons[0];
        }

        /// <summary>
        /// Parents the controller under the owner while keeping its local offsets, then hands the
        /// owner to every weapon so their attack hooks are in place.
        /// </summary>
        public void Initialize(CharacterController owner)
        {
            transform.SetParent(owner.CachedTransform, false);

            foreach (var weapon in _weapons)
            {
                weapon.Initialize(owner);
            }
        }

        public void ImproveWeapon(WeaponType weaponType)
        {
            var weapon = _weapons.FirstOrDefault(w => w.Type == weaponType);

            if (weapon == null)
            {
                Debug.LogError("Unexpected weapon type: " + weaponType);
                return;
            }

            // Capped at MaxLevel: with MaxLevel 3, a weapon already at level 3 is left unchanged.
            if ((int) weapon.Level < weapon.MaxLevel)
            {
                weapon.Level.Value++;
            }
        }

        public void TakeWeapon(WeaponType weaponType)
        {
            var weapon = _weapons.FirstOrDefault(w => w.Type == weaponType);

            if (weapon == null)
            {
                Debug.LogError("Unexpected weapon type: " + weaponType);
                return;
            }

            Active = weapon;
        }
        
        public void DropAll(Vector3 position)
        {
            // Only weapons obtained at least once, with a level above 0, leave a dropped visual.
            foreach (var weapon in _weapons.Where(w => (int) w.Level > 0))
            {
                weapon.Drop(position);
            }
        }
        
        public void AdjustColor(Color color)
        {
            foreach (var weapon in _weapons)
            {
                weapon.AdjustColor(color);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerator<Weapon> GetEnumerator()
        {
            return _weapons.GetEnumerator();
        }
    }
}
