/*
 * Singleton palette of weapon slots built from a WeaponsController. Initialize destroys any
 * previous slots, creates one slot per weapon except the sword, and sends each slot's Selected
 * event to TakeWeapon on the stored controller. Start hooks Hide to round end, so the slots
 * deactivate when a round finishes, and OnDestroy unhooks the slot and round events. The slot
 * handler is static and reaches the controller through Instance.
 */
using System.Collections.Generic;
using Assets.Scripts.Extentions;
using Assets.Scripts.Player.Weapons;
using UnityEngine;

namespace Assets.Scripts.UI.Weapons
{
    public class WeaponPalette : MonoSingleton<WeaponPalette>
    {
        [SerializeField] private WeaponSlot _weaponSlotPrefab;
        private List<WeaponSlot> _weaponSlots;
        private WeaponsController _weaponsController;

        private void Start()
        {
            GameController.RoundFinished += Hide;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // No slots yet when Initialize was never called.
            if (Instance._weaponSlots != null)
            {
                foreach (var weaponSlot in Instance._weaponSlots)
                {
                    weaponSlot.Selected -= SlotOnSelected;
                }
            }

            GameController.RoundFinished -= Hide;
        }

        public void Hide()
        {
            foreach (var weaponSlot in _weaponSlots)
            {
                weaponSlot.gameObject.SetActive(false);
            }
        }

        public static void Initialize(WeaponsController weaponsController)
        {
            if (Instance._weaponSlots != null)
            {
                foreach (var weaponSlot in Instance._weaponSlots)
                {
                    weaponSlot.Selected -= SlotOnSelected;
                    Destroy(weaponSlot.gameObject);
                }
            }

            // Rebuilt on every call, so calling Initialize again replaces the slot list instead of
            // adding to it.
            Instance._weaponSlots = new List<WeaponSlot>();

            foreach (var weapon in weaponsController)
            {
                if (weapon.Type == WeaponType.Sword)
                    continue;

                var slot = Instantiate(Instance._weaponSlotPrefab);
                // Passing false keeps the prefab's local position, rotation and scale relative to
                // the palette.
                slot.transform.SetParent(Instance.transform, false);
                slot.SetData(weapon);
                slot.Selected += SlotOnSelected;
                Instance._weaponSlots.Add(slot);
            }

            Instance._weaponsController = weaponsController;
        }

        private static void SlotOnSelected(WeaponType weaponType)
        {
            Instance._weaponsController.TakeWeapon(weaponType);
        }
    }
}
