/*
 * Shows a count as that many active prefab copies under this object.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.UI.Windows.RewardWindows
{
	public sealed class ElementResourceLabel : ResourceLabel
	{
		[SerializeField]
		private GameObject _prefab;
		private readonly List<GameObject> _instansiatedObjects = new List<GameObject>();

		public override int Value
		{
			get
			{
				return _instansiatedObjects.Count(o => o.activeSelf);
			}
			set
			{
				// Copies are never destroyed: setting 3 with 5 in the pool leaves 0..2 active and
				// 3..4 hidden, so the getter returns 3; zero or less hides them all.
				while (_instansiatedObjects.Count < value)
				{
					var instansiatedObject = Instantiate(_prefab);
					instansiatedObject.transform.SetParent(transform, false);
					_instansiatedObjects.Add(instansiatedObject);
				}
				for (var i = 0; i < _instansiatedObjects.Count; i++)
				{
					_instansiatedObjects[i].SetActive(i < value);
				}
			}
		}
	}
}
