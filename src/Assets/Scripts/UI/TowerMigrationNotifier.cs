/*
 * Popup that shows a coin count and closes itself. Display writes the number and activates the
 * object. The close button listener is attached only while the object is enabled, so it is added
 * and removed with each show and close.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public class TowerMigrationNotifier : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _coinsCountLabel;
        [SerializeField] private Button _closeButton;

        private void OnEnable()
        {
            _closeButton.onClick.AddListener(CloseButtonOnClicked);
        }

        private void OnDisable()
        {
            _closeButton.onClick.RemoveListener(CloseButtonOnClicked);
        }

        private void CloseButtonOnClicked()
        {
            gameObject.SetActive(false);
        }

        public void Display(int coinsCount)
        {
            _coinsCountLabel.text = coinsCount.ToString();
            gameObject.SetActive(true);
        }
    }
}
