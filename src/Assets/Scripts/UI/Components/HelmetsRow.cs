/*
 * Keeps a row of helmet views in step with a character sequence and reveals them one after
 * another. SetCharacters reuses existing views in order, creates hidden ones for extra characters,
 * and destroys surplus ones from the end. Show then runs a coroutine that shows each view with a
 * fixed delay between them. Hide hides all views and stops that coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using UnityEngine;

namespace Assets.Scripts.UI.Components
{
    public class HelmetsRow : DisplayableComponent
    {
        [SerializeField]
        private HelmetView _helmetViewPrefab;

        [SerializeField]
        private RectTransform _content;

        [SerializeField]
        private float _helmetDisplayDelay;

        private readonly List<HelmetView> _helmetViews = new List<HelmetView>();

        private IEnumerator _displayCoroutinePointer;

        public void SetCharacters(IEnumerable<CharacterController> characters)
        {
            var i = 0;
            foreach (var character in characters)
            {
                HelmetView helmetView;
                if (i < _helmetViews.Count)
                {
                    helmetView = _helmetViews[i];
                }
                else
                {
                    helmetView = Instantiate(_helmetViewPrefab);
                    helmetView.transform.SetParent(_content, false);
                    // New views start hidden at once, so they appear only through the staggered
                    // Show.
                    helmetView.Hide(true);
                    _helmetViews.Add(helmetView);
                }

                helmetView.SetCharacter(character);                
                i++;
            }

            // Surplus views are removed from the end: 5 views and 3 characters destroy views 4 and
            // 3, leaving views 0 to 2.
            while (i < _helmetViews.Count)
            {
                Destroy(_helmetViews[_helmetViews.Count - 1].gameObject);
                _helmetViews.RemoveAt(_helmetViews.Count - 1);
            }

            // This only activates the row; the helmets are revealed when Show runs.
            gameObject.SetActive(true);
        }

        private IEnumerator DisplayHelmets()
        {
            foreach (var helmetView in _helmetViews)
            {
                helmetView.Show();
                yield return new WaitForSeconds(_helmetDisplayDelay);
            }
        }

        public override void Show()
        {
            base.Show();
            // An earlier call's coroutine is stopped before a new one starts.
            CoroutinesHolder.Stop(ref _displayCoroutinePointer);
            _displayCoroutinePointer = DisplayHelmets();
            MonoSingleton<CoroutinesHolder>.Instance.StartCoroutine(_displayCoroutinePointer);
        }

        public override void Hide(bool immediate = false)
        {
            foreach (var helmetView in _helmetViews)
            {
                helmetView.Hide(immediate);
            }

            CoroutinesHolder.Stop(ref _displayCoroutinePointer);
            base.Hide(immediate);
        }
    }
}
