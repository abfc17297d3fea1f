/*
 * Two-state image button: each pointer click flips the observable State, and its Changed handler
 * swaps the sprite between normal and pressed. State is created lazily with false, so other
 * components may subscribe before Awake runs.
 */
using Assets.Scripts.Extentions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    [RequireComponent(typeof(Image))]
    public class ToggleButton : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private Sprite _normal;
        [SerializeField] private Sprite _pressed;

        private Image _image;
        private Observable<bool> _state;

        public Observable<bool> State
        {
            // Lazy creation hands the same instance to early subscribers and to Awake.
            get { return _state ?? (_state = new Observable<bool>(false)); }
        }

        private void Awake()
        {
            _image = GetComponent<Image>();
            State.Changed += StateOnChanged;
        }

        private void OnDestroy()
        {
            State.Changed -= StateOnChanged;
        }

        private void StateOnChanged(bool isPressed)
        {
            _image.sprite = isPressed ? _pressed : _normal;
        }

        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            State.Value = !State.Value;
        }
    }
}
