/*
 * Opens the game's social page from either of two buttons. Each click records a FollowUsButton
 * design event with GameAnalytics and stores in GameSettings that the button was pressed.
 */
using Assets.Scripts.Services;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
    public sealed class FollowUsComponent : DisplayableComponent
    {
        [SerializeField]
        private Button _facebookButton;

        [SerializeField]
        private Button _vkButton;

        private void Awake()
        {
            _facebookButton.onClick.AddListener(OnFacebookButtonClick);
            _vkButton.onClick.AddListener(OnVkButtonClick);
        }

        private void OnDestroy()
        {
            _facebookButton.onClick.RemoveListener(OnFacebookButtonClick);
            _vkButton.onClick.RemoveListener(OnVkButtonClick);
        }

        private void OnFacebookButtonClick()
        {
            Application.OpenURL("http://www.facebook.com/examplegamepage");
            GameAnalytics.NewDesignEvent("FollowUsButton");

            // The flag is set on the click alone. Both buttons log the same event name, so
            // analytics cannot tell them apart.
            GameSettings.IsFollowUsPressed = true;
        }

        private void OnVkButtonClick()
        {
            Application.OpenURL("http://vk.com/examplegamepage");
            GameAnalytics.NewDesignEvent("FollowUsButton");

            GameSettings.IsFollowUsPressed = true;
        }
    }
}
