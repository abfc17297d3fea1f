/*
 * Plays a list of RenderTexture frames as a looping slideshow in a RawImage. Initialize stores the
 * rect's starting size, and Show later uses it to fit the rect to the first frame's aspect ratio,
 * so Initialize must run first. Update moves on one frame every frameTime seconds, and it only
 * stays enabled when there is more than one frame. Hide empties the list and deactivates the
 * object.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public class LastMoments : MonoBehaviour
    {
        [SerializeField]
        private RectTransform _rectTransform;

        [SerializeField]
        private RawImage _rawImage;

        private float _width;
        private float _height;

        private float _timestamp;
        private List<RenderTexture> _frames;
        private int _currentIndex;
        private float _frameTime;

        public void Initialize()
        {
            _width = _rectTransform.sizeDelta.x;
            _height = _rectTransform.sizeDelta.y;
        }

        void Update()
        {
            var currentTime = Time.time;
            if (currentTime - _timestamp > _frameTime)
            {
                // The index is post-incremented and then wrapped, so with 3 frames the display
                // runs 0, 1, 2 and back to 0.
                _rawImage.texture = this._frames[_currentIndex++];
                _timestamp = currentTime;
                if (_currentIndex == _frames.Count)
                {
                    _currentIndex = 0;
                }
            }
        }

        private void SetSize(RenderTexture texture)
        {
            // A landscape frame keeps the stored height and widens the rect: a stored 200×200 with
            // a 1920×1080 frame gives 355.6×200. Square and portrait frames keep the stored width
            // instead.
            if (texture.width > texture.height)
            {
                var ratio = texture.width / (float)texture.height;
                _rectTransform.sizeDelta = new Vector2(_height * ratio, _height);
            }
            else
            {
                var ratio = texture.height / (float)texture.width;
                _rectTransform.sizeDelta = new Vector2(_width, _width * ratio);
            }
        }

        public void Show(List<RenderTexture> frames, float frameTime)
        {
            // An empty list changes nothing.
            if (frames.Count > 0)
            {
                SetSize(frames[0]);
                _frames = frames;
                _frameTime = frameTime;
                // A zero timestamp makes the elapsed time equal Time.time, so the direct Update
                // call assigns frame 0 at once if the game has run longer than frameTime.
                _timestamp = 0;
                _currentIndex = 0;
                Update();
                enabled = frames.Count > 1;
                gameObject.SetActive(true);
            }
        }

        public void Hide()
        {
            if (_frames != null)
            {
                // _frames holds the same list the caller passed to Show, so Clear empties the
                // caller's list too.
                _frames.Clear();
                _frames = null;
            }
            gameObject.SetActive(false);
        }
    }
}
