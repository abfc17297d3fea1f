/*
 * Shows and hides a UI object with optional Appearance and Disappearance animations. A
 * non-immediate Hide plays the disappearance and deactivates the object after that animation,
 * keeping the pending coroutine in a field. Show stops that coroutine, so showing during a
 * fade-out keeps the object active.
 */
using System.Collections;
using Assets.Scripts.Services;
using UnityEngine;

namespace Assets.Scripts.UI.Components
{
    public class DisplayableComponent : MonoBehaviour
    {
        [SerializeField]
        private Animator _showHideAnimator;

        private IEnumerator _hideButtonCoroutinePointer;

        public Animator Animator { get { return _showHideAnimator; } }

        public virtual void Show()
        {
            // Showing an already active object does nothing, so the appearance animation is not
            // restarted, unless a hide is pending.
            if (gameObject.activeSelf && _hideButtonCoroutinePointer == null) return;

            gameObject.SetActive(true);
            if (_showHideAnimator != null)
            {
                _showHideAnimator.Play("Appearance");
            }
            CoroutinesHolder.Stop(ref _hideButtonCoroutinePointer);
        }

        public virtual void Hide(bool immediate = false)
        {
            // Inactive objects are ignored, so a repeated Hide does not replay the animation.
            if (!gameObject.activeSelf) return;

            if (immediate)
            {
                gameObject.SetActive(false);
                CoroutinesHolder.Stop(ref _hideButtonCoroutinePointer);
            }
            else if (_showHideAnimator == null)
            {
                // Without an animator, a non-immediate hide logs an error and deactivates the
                // object at once.
                Debug.LogError("Unable to play disappear animation on object: " + gameObject.name);
                gameObject.SetActive(false);
            }
            else
            {
                _showHideAnimator.Play("Disappearance");
                CoroutinesHolder.AfterNewAnimationComplete(ref _hideButtonCoroutinePointer, _showHideAnimator, () =>
                {
                    gameObject.SetActive(false);
                    // Clearing the pointer tells Show that no hide is pending.
                    _hideButtonCoroutinePointer = null;
                });
            }
        }
    }
}
