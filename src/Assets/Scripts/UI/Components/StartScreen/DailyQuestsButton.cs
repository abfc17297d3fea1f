/*
 * Start-screen button that hides the start menu and opens the daily quests window. Initialize must
 * supply the UI controller before the first click. Show plays a blinking animation when any quest
 * model is complete.
 */
using System.Linq;
using Assets.Scripts.DailyQuests;
using UnityEngine;

namespace Assets.Scripts.UI.Components.StartScreen
{
    public sealed class DailyQuestsButton : ButtonComponent
    {
        private UIController _uiController;

        private void OnEnable()
        {
            Click += OpenDailyQuestsWindowButtonOnClick;
        }

        private void OnDisable()
        {
            Click -= OpenDailyQuestsWindowButtonOnClick;
        }

        public void Initialize(UIController uiController)
        {
            _uiController = uiController;
        }

        public override void Show()
        {
            base.Show();
            
            // Null entries in the model list are skipped rather than causing an exception.
            if (DailyQuestsManager.DailyQuestsModels.Any(m => m != null && m.IsComplete))
            {
                Animator.Play("Blinking");
            }
        }

        private void OpenDailyQuestsWindowButtonOnClick(ButtonComponent buttonComponent)
        {
            _uiController.HideStartMenu();
            _uiController.DailyQuestsWindow.Show(true);
        }
    }
}
