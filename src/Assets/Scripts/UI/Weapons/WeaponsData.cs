/*
 * Resource-loaded singleton asset that maps weapon types to UI data, which holds only the palette
 * icon. The map is a serialized array of key/value pairs, searched on each lookup.
 */
using System;
using Assets.Scripts.Extentions;
using Assets.Scripts.Player.Weapons;
using UnityEngine;
using System.Linq;

namespace Assets.Scripts.UI.Weapons
{
	public class WeaponsData : SingletonResourcesAsset<WeaponsData>
	{
		[SerializeField]
		private DictionaryElement[] _data;

		public static DataContainer GetElement(WeaponType key)
		{
			// Linear search: the first element with a matching key wins, and a missing type yields
			// null, which WeaponSlot checks before using the icon.
			var dictionaryElement = Instance._data.FirstOrDefault(e => e.Key == key);
			return dictionaryElement == null ? null : dictionaryElement.Value;
		}

		[Serializable]
		public class DictionaryElement : IDictionaryElement<WeaponType, DataContainer>
		{
			[SerializeField]
			private WeaponType _key;
			[SerializeField]
			private DataContainer _value;

			public WeaponType Key
			{
				get { return _key; }
				set { _key = value; }
			}

			public DataContainer Value
			{
				get { return _value; }
				set { _value = value; }
			}
		}

		[Serializable]
		public class DataContainer
		{
			[SerializeField]
			private Sprite _weaponPaletteIcon;

			public Sprite WeaponPaletteIcon
			{
				get { return _weaponPaletteIcon; }
			}
		}
	}
}
