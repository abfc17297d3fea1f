using System;
using System.Collections;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using UnityEngine;

namespace Assets.Scripts.UI.Components
{
    /// <summary>
    /// Base for windows with a close button and an optional animator. Show activates the object,
    /// cancels any pending hide and plays Show. Hide either deactivates at once or plays Hide and
    /// deactivates when that animation ends, and raises Closed in both cases. The close button
    /// calls Hide with animation.
    /// </summary>
    public abstract class Window : MonoBehaviour
    {
        [SerializeField] private ButtonComponent _closeButton;
        [SerializeField] private Animator _windowAnimator;
        
        /// <summary>
        /// Pending deactivation after the hide animation; Show stops it so that a quick reopen is
        /// not switched off by a late callback.
        /// </summary>
        private IEnumerator _hideWindowCoroutinePointer;

        public event Action<Window> Closed;

        protected ButtonComponent CloseButton
        {
            get { return _closeButton; }
        }

        protected virtual void Awake()
        {
            _closeButton.Click += OnCloseClick;
        }

        protected virtual void OnDestroy()
        {
            _closeButton.Click -= OnCloseClick;
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);

            CoroutinesHolder.Stop(ref _hideWindowCoroutinePointer);
            if (_windowAnimator != null)
            {
                _windowAnimator.Play("Show");
            }
        }

        public virtual void Hide(bool immediately)
        {
            // Without an animator there is nothing to wait for, so the hide is always immediate.
            immediately = immediately || _windowAnimator == null;
            
            if (immediately)
            {
                gameObject.SetActive(false);
            }
            else
            {
                _windowAnimator.Play("Hide");

                CoroutinesHolder.AfterNewAnimationComplete(ref _hideWindowCoroutinePointer, _windowAnimator, 
                   () => 
                   {
                       gameObject.SetActive(false);
                   });
            }

            // Closed is raised as hiding starts, before an animated hide has finished.
            Closed.SafeInvoke(this);
        }

        protected virtual void OnCloseClick(ButtonComponent buttonComponent)
        {
            Hide(false);
        }
    }
}
