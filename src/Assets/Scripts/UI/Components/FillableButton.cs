/*
 * Base for buttons that fill with a progress value from 0 to 1 and become usable once full.
 * Setting Progress updates the fill image and marks the button filled at 1 or more. A change of
 * that flag switches interactability, the button animator's State (0 when filled, 1 when not), the
 * icon animation and the optional additional button. Subclasses supply Update and must call
 * Initialize to connect the observable events, which OnDestroy disconnects.
 */
using System.Collections;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
    public abstract class FillableButton : ButtonComponent
    {
        [SerializeField]
        private Image _fillImage;

        [SerializeField]
        private Animator _iconAnimator;

        [SerializeField]
        private Animator _buttonAnimator;

        [SerializeField]
        private Button _additionalButton;

        private IEnumerator _animationReseter;

        private readonly Observable<bool> _isFilled = new Observable<bool>(false);

        private readonly ObservableSingle _progress = new ObservableSingle(0f);

        /// <summary>
        /// Calls Update first, so the flag reflects the subclass's latest progress before it is
        /// read.
        /// </summary>
        public bool IsFull { get { Update(); return _isFilled.Value; } }

        protected Observable<float> Progress { get { return _progress; } }

        protected Animator ButtonAnimator { get { return _buttonAnimator; } }

        public Button AdditionalButton { get { return _additionalButton; } }


        public virtual void Initialize()
        {
            _isFilled.Changed += IsFilledOnChanged;
            _progress.Changed += ProgressOnChanged;
        }

        protected virtual void OnEnable()
        {
            // Replaying both handlers on enable reapplies the state, because changes made while
            // inactive skip the animator.
            ProgressOnChanged(_progress.Value);
            IsFilledOnChanged(_isFilled.Value);
            ButtonAnimator.SetInteger("State", _isFilled.Value ? 0 : 1);
            Update();

            if (_additionalButton != null)
            {
                _additionalButton.onClick.AddListener(OnAdditionalButtonClick);
            }
        }

        protected virtual void OnDisable()
        {
            if (_additionalButton != null)
            {
                _additionalButton.onClick.RemoveListener(OnAdditionalButtonClick);
            }
        }
        
        protected override void OnDestroy()
        {
            base.OnDestroy();

            _isFilled.Changed -= IsFilledOnChanged;
            _progress.Changed -= ProgressOnChanged;
        }

        protected abstract void Update();

        protected virtual void OnAdditionalButtonClick()
        {
            OnButtonClick();
        }

        protected virtual void IsFilledOnChanged(bool isFilled)
        {
            if (isFilled)
            {
                IsInteractable = true;

                if (_iconAnimator)
                {
                    _iconAnimator.enabled = true;
                }

                // Cancels a pending freeze of the icon animator left over from an earlier unfilled
                // state, so the icon keeps animating.
                CoroutinesHolder.Stop(ref _animationReseter);
                if (gameObject.activeInHierarchy)
                {
                    ButtonAnimator.SetInteger("State", 0);
                }

                if (_additionalButton)
                {
                    _additionalButton.gameObject.SetActive(true);
                }
            }
            else
            {
                if (gameObject.activeInHierarchy)
                {
                    ButtonAnimator.SetInteger("State", 1);
                }

                IsInteractable = false;

                if (_iconAnimator)
                {
                    _iconAnimator.enabled = true;
                    // Restarting the current icon state at time 0 and disabling the animator on
                    // the next frame leaves the icon frozen on its first frame.
                    _iconAnimator.Play(_iconAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash, 0, 0);
                    CoroutinesHolder.NextFrame(ref _animationReseter, () => { _iconAnimator.enabled = false; });
                }

                if (_additionalButton)
                {
                    _additionalButton.gameObject.SetActive(false);
                }
            }
        }

        protected virtual void ProgressOnChanged(float value)
        {
            _fillImage.fillAmount = value;
            // A value of 0.99 leaves the button unfilled; 1 or any larger value counts as filled.
            _isFilled.Value = value >= 1;
        }
    }
}
