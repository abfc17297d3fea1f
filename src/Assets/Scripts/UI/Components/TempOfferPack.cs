/*
 * Premium pack variant with an extra try button that starts a test drive of the pack's helmet
 * character. Show reveals the try button only when the test-drive cooldown has passed, the helmet
 * is in the character list and it is not already the test-drive character. Hide always hides the
 * try button. A try click starts the test drive and moves the next allowed time forward by the
 * configured offset.
 */
using System;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;

namespace Assets.Scripts.UI.Components
{
    public sealed class TempOfferPack : PremiumPack
    {
        [UnityEngine.SerializeField] private ButtonComponent _tryButton;
        
        protected override void Awake()
        {
            base.Awake();
            
            _tryButton.Click += TryButtonOnClick;
        }
        
        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            _tryButton.Click -= TryButtonOnClick;
        }

        public override void Show()
        {
            base.Show();

            // While the cooldown runs, the try button's visibility is left as it is, which after a
            // Hide means hidden.
            if (GameData.PremiumPacks.NextTempOfferTestDriveTime > UnbiasedTime.Instance.Now())
            {
                return;
            }
            
            var characterIndex = Array.FindIndex(GameController.Instance.CharacterList, c => c.Id == Description.HelmetId);
            // An index of -1 means the helmet id is not in the character list.
            if (characterIndex != -1 && GameData.Characters.TestDriveCharacterId != characterIndex)
            {
                _tryButton.Show();
            }
            else
            {
                _tryButton.Hide(true);
            }
        }

        public override void Hide(bool immediate = false)
        {
            base.Hide(immediate);
            
            _tryButton.Hide(true);
        }

        private void TryButtonOnClick(ButtonComponent buttonComponent)
        {
            // The next try time is counted from the unbiased clock at the moment of the click.
            GameController.Instance.StartTestDrive(Array.FindIndex(GameController.Instance.CharacterList, c => c.Id == Description.HelmetId));
            GameData.PremiumPacks.NextTempOfferTestDriveTime = UnbiasedTime.Instance.Now().AddSeconds(GameSettings.TempOfferTestDriveTimeOffset);
        }
    }
}
