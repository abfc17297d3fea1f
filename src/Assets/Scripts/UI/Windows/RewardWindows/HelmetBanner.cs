/*
 * Shows a character's preview sprite at native size, looked up by id in
 * GameSettings.CharactersList; an unknown id logs an error and leaves the banner unchanged.
 */
using System.Linq;
using Assets.Scripts.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Windows.RewardWindows
{
	public class HelmetBanner : MonoBehaviour
	{
		[SerializeField]
		private Image _icon;

		public void Show(string id)
		{
			var controller = GameSettings.CharactersList.FirstOrDefault(c => c.Id == id);
			if (controller == null)
			{
				Debug.LogError("Unexpected character id: " + id);
				return;
			}
			_icon.sprite = controller.PreviewSprite;
			_icon.SetNativeSize();
			gameObject.SetActive(true);
		}
	}
}
