/*
 * Shows one character's preview sprite at native size and, when allowed, a new label for
 * characters whose id is not yet in the collected set.
 */
using Assets.Scripts.Services;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
    public class HelmetView : DisplayableComponent
    {
        [SerializeField]
        private Image _image;

        [SerializeField]
        private TextMeshProUGUI _newLabel;

        public void SetCharacter(CharacterController character, bool displayIfNew = true)
        {
            _image.sprite = character.PreviewSprite;
            _image.SetNativeSize();

            // The label is optional.
            if (_newLabel)
            {
                _newLabel.gameObject.SetActive(displayIfNew && !GameData.Characters.Collected.Contains(character.Id));
            }
        }
    }
}
