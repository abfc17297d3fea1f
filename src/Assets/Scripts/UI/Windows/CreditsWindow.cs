/*
 * Wires the three credits buttons to open external web pages. Both follow-us buttons also send a
 * GameAnalytics design event and set GameSettings.IsFollowUsPressed; the web button only opens its
 * page.
 */
using Assets.Scripts.Services;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Windows
{
	public class CreditsWindow : MonoBehaviour
	{
		[SerializeField]
		private Button _followUsVkButton;
		[SerializeField]
		private Button _followUsFbButton;
		[SerializeField]
		private Button _webButton;

		
		/// <summary>
		/// Listeners are added in Awake and never removed, so they stay attached for as long as
		/// this component exists.
		/// </summary>
		private void Awake()
		{
			_followUsVkButton.onClick.AddListener(FollowUsVkButtonOnClicked);
			_followUsFbButton.onClick.AddListener(FollowUsFbButtonOnClicked);
			_webButton.onClick.AddListener(WebButtonOnClicked);
		}

		private void FollowUsVkButtonOnClicked()
		{
			Application.OpenURL("http://vk.com/examplegame");
			GameAnalytics.NewDesignEvent("FollowUsButton");
			GameSettings.IsFollowUsPressed = true;
		}

		private void FollowUsFbButtonOnClicked()
		{
			Application.OpenURL("https://www.facebook.com/examplegame");
			GameAnalytics.NewDesignEvent("FollowUsFbButton");
			GameSettings.IsFollowUsPressed = true;
		}

		private void WebButtonOnClicked()
		{
			Application.OpenURL("http://studio.example/");
		}
	}
}
