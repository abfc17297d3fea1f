/*
 * Re-raises clicks of a serialized Unity Button as a Click event that carries this component. The
 * listener is attached in Awake and detached in OnDestroy.
 */
using System;
using Assets.Scripts.Extentions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
    public class ButtonComponent : DisplayableComponent
    {
        [SerializeField]
        private Button _button;

        public event Action<ButtonComponent> Click;

        public bool IsInteractable
        {
            get { return _button.interactable; }
            set { _button.interactable = value; }
        }

        protected virtual void Awake()
        {
            _button.onClick.AddListener(OnButtonClick);
        }

        protected virtual void OnDestroy()
        {
            _button.onClick.RemoveListener(OnButtonClick);
        }

        /// <summary>
        /// Protected so subclasses can raise Click from other controls, as FillableButton does for
        /// its additional button.
        /// </summary>
        protected void OnButtonClick()
        {
            Click.SafeInvoke(this);
        }
    }
}
