/*
 * Pause button: a click sets Unity's time scale to zero, marks the game as paused and opens the
 * settings screen through the UI controller.
 */
using Assets.Scripts.Extentions;
using UnityEngine;

namespace Assets.Scripts.UI.Components
{
    public class PauseButton : ButtonComponent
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
            // A zero time scale stops scaled time, so time-driven gameplay halts while settings
            // are open.
            Time.timeScale = 0;
            GameController.IsGamePaused = true;
            GameController.Instance.UIController.ShowSettings();
        }
    }
}
