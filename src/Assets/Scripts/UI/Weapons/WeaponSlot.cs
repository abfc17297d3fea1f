/*
 * Shows one weapon in a UI slot (icon, level text, selection frame and a select button) and keeps
 * these in step with the weapon's Level and IsActive change events. SetData moves both
 * subscriptions from the old weapon to the new one, and OnDestroy drops them. Clicking the button
 * raises Selected with the weapon's type.
 */
using System;
using Assets.Scripts.Extentions;
using Assets.Scripts.Player.Weapons;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Weapons
{
	public class WeaponSlot : MonoBehaviour
	{
		[SerializeField]
		private Image _icon;
		[SerializeField]
		private TextMeshProUGUI _level;
		[SerializeField]
		private Image _selectionFrame;
		[SerializeField]
		private Button _button;
		private Weapon _weapon;
		public event Action<WeaponType> Selected;
		
		
		private void Awake()
		{
			_button.onClick.AddListener(OnWeaponSlotSelected);
		}

		private void OnDestroy()
		{
			_button.onClick.RemoveListener(OnWeaponSlotSelected);
			if (_weapon != null)
			{
				_weapon.Level.Changed -= LevelOnChanged;
				_weapon.IsActive.Changed -= IsActiveOnChanged;
			}
		}

		private void OnWeaponSlotSelected()
		{
			Selected.SafeInvoke(_weapon.Type);
		}

		public void SetData(Weapon weapon)
		{
			if (_weapon != null)
			{
				_weapon.Level.Changed -= LevelOnChanged;
				_weapon.IsActive.Changed -= IsActiveOnChanged;
			}
			_weapon = weapon;
			if (weapon != null)
			{
				var weaponData = WeaponsData.GetElement(weapon.Type);
				if (weaponData != null)
				{
					_icon.sprite = weaponData.WeaponPaletteIcon;
				}

				weapon.Level.Changed += LevelOnChanged;
				weapon.IsActive.Changed += IsActiveOnChanged;
				// Runs both handlers once so the slot shows the current state without waiting for
				// a change; SetData(null) only detaches the old weapon and leaves the visuals as
				// they were.
				LevelOnChanged(weapon.Level);
				IsActiveOnChanged(weapon.IsActive);
			}
		}

		private void LevelOnChanged(int level)
		{
			// Level 0 hides the whole slot; reaching level 1 moves the slot to the front of its
			// parent's children.
			gameObject.SetActive(level > 0);
			if (level == 1)
			{
				transform.SetAsFirstSibling();
			}

			_level.text = level.ToString();
		}

		private void IsActiveOnChanged(bool isActive)
		{
			_selectionFrame.gameObject.SetActive(isActive);
			_button.gameObject.SetActive(_weapon.Level.Value >= 3);
			_button.interactable = !isActive;
		}
	}
}
