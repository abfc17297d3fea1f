/*
 * Yes/no dialog. Display stores a callback and activates the window, and either button hides the
 * window and passes true or false to that callback. Button listeners exist only while the object
 * is enabled.
 */
using System;
using Assets.Scripts.Extentions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Windows
{
	public class DialogWindow : MonoBehaviour
	{
		[SerializeField]
		private Button _yesButton;
		[SerializeField]
		private Button _noButton;
		protected Action<bool> Callback { get; private set; }

		public virtual void Display(Action<bool> callback)
		{
			Callback = callback;
			gameObject.SetActive(true);
		}

		private void OnEnable()
		{
			_yesButton.onClick.AddListener(OnYesButtonClick);
			_noButton.onClick.AddListener(OnNoButtonClick);
		}

		private void OnDisable()
		{
			_yesButton.onClick.RemoveListener(OnYesButtonClick);
			_noButton.onClick.RemoveListener(OnNoButtonClick);
		}

		private void OnYesButtonClick()
		{
			// Hiding before invoking lets the callback open the dialog again without it being
			// switched off afterwards.
			gameObject.SetActive(false);
			Callback.SafeInvoke(true);
		}

		private void OnNoButtonClick()
		{
			gameObject.SetActive(false);
			Callback.SafeInvoke(false);
		}
	}
}
