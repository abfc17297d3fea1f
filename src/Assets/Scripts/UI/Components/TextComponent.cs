/*
 * Displayable component that holds a reference to a text label.
 */
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.Components
{
    public class TextComponent : DisplayableComponent
    {
        [SerializeField] private TextMeshProUGUI _text;
    }
}
