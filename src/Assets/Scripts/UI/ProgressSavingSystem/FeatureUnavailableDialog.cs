/*
 * A dismissable dialog: Display activates it, and the cancel button, listened to only while
 * enabled, deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ProgressSavingSystem
{
    [AddComponentMenu("Progress saving system/FeatureUnavailableDialog", 5)]
    public class FeatureUnavailableDialog : MonoBehaviour
    {
        [SerializeField] private Button _cancelButton;

        private void OnEnable()
        {
            _cancelButton.onClick.AddListener(OnCancelButtonClick);
        }

        private void OnDisable()
        {
            _cancelButton.onClick.RemoveListener(OnCancelButtonClick);
        }

        public void Display()
        {
            gameObject.SetActive(true);
        }

        private void OnCancelButtonClick()
        {
            // Deactivating also runs OnDisable, which detaches this same listener.
            gameObject.SetActive(false);
        }
    }
}
