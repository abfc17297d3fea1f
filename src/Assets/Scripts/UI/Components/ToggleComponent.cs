/*
 * Clickable toggle: each pointer click flips an observable boolean. The state is copied into the
 * animator's IsOn parameter on every change and again whenever the object is enabled.
 */
using Assets.Scripts.Extentions;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.UI.Components
{
    [RequireComponent(typeof(Animator))]
    public class ToggleComponent : DisplayableComponent, IPointerClickHandler
    {
        [SerializeField] private bool _isOn;
        
        private Animator _animator;
        private Observable<bool> _state;

        public Observable<bool> State
        {
            // Created lazily from the inspector value, so State can be read before Awake and
            // starts from _isOn.
            get { return _state ?? (_state = new Observable<bool>(_isOn)); }
        }

        private void Awake()
        {
            _animator = GetComponent<Animator>();
            State.Changed += StateOnChanged;
        }

        private void StateOnChanged(bool isOn)
        {
            _animator.SetBool("IsOn", isOn);
        }

        private void OnEnable()
        {
            // Animator parameters can be reset while the object is inactive, so the value is
            // applied again here.
            _animator.SetBool("IsOn", State.Value);
        }

        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            State.Value = !State.Value;
        }
    }
}
