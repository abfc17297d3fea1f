/*
 * Rate button: a click opens the app's store page, sends a design analytics event with the session
 * count and records in the game settings that the button was pressed.
 */
using Assets.Scripts.Services;
using UnityEngine;

namespace Assets.Scripts.UI.Components
{
    public class RateButton : ButtonComponent
    {
        protected override void Awake()
        {
            base.Awake();
            Click += OnClick;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Click -= OnClick;
        }

        private void OnClick(ButtonComponent buttonComponent)
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.Landeza.WillHero");
            
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("RateButton", GameSettings.GameSessionsAmount);
            
            GameSettings.IsRateButtonPressed = true;
        }
    }
}
