/*
 * Button that offers a test drive of one character. SetData activates it, shows that character's
 * preview sprite and stores the index. A click starts the test drive and sets the next test-drive
 * time two hours ahead.
 */
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
    public class TestDriveButton : ButtonComponent
    {
        [SerializeField] private Image _skinIcon;

        /// <summary>
        /// Character-list index as passed to SetData.
        /// </summary>
        private int _characterId;
        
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
            GameController.Instance.StartTestDrive(_characterId);
            // 7200 seconds is two hours from the unbiased clock.
            GameSettings.NextTestDriveTime = UnbiasedTime.Instance.Now().AddSeconds(7200.0);
        }

        public void SetData(int characterIndex)
        {
            gameObject.SetActive(true);
            _skinIcon.sprite = GameController.Instance.CharacterList[characterIndex].PreviewSprite;
            _skinIcon.SetNativeSize();
            _characterId = characterIndex;
        }
    }
}
