/*
 * Captures one screen frame from the attached camera into a RenderTexture and keeps it for
 * sharing. TakeScreenshot clears the stored frames, can show the watermark, sets the
 * TakingScreenshot state and enables the component. On the next camera render, Unity calls
 * OnRenderImage, which copies the image, queues it, runs the callback and disables the component
 * again. A screenshot is also taken at the end of every game round, and LastFrame hands callers
 * the newest stored texture.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Extentions;
using UnityEngine;
using UnityEngine.Rendering;
using Assets.Scripts.Services.SocialNetworking;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;

namespace Assets.Scripts.Services.ContentSharing
{
    [RequireComponent(typeof(Camera))]
    [DisallowMultipleComponent]
    public class FramesRecorder : MonoSingleton<FramesRecorder>
    {
        [SerializeField] private float _gifResolutionDivisor;
        [SerializeField] private int _portraitHeight;
        [SerializeField] private int _minDevicePortraitHeight;

        [SerializeField, Range(1, 120)] private int _framesPerSecond;
        [SerializeField] private float _recordLength;
        [SerializeField] private GameObject _watermark;

        private int _maxFramesCount;
        private float _lastProcessedFrameTimestamp;
        private int _width;
        private int _height;
        private State _state;
        private Action _takeScreenshotCallback;

        /// <summary>
        /// Captured frames, oldest first; each RenderTexture belongs to this queue and is destroyed
        /// in ClearMemory.
        /// </summary>
        private readonly Queue<CapturedFrame> _frames = new Queue<CapturedFrame>();

        public List<RenderTexture> Frames
        {
            // Builds a new list on each read, so callers get a snapshot of the queue.
            get { return _frames.Select(cf => cf.RenderTexture).ToList(); }
        }

        public float FrameTime { get; private set; }

        /// <summary>
        /// Throws if no frame is stored. Because Reset empties the queue before each capture, the
        /// queue holds at most the frame from the latest screenshot.
        /// </summary>
        public RenderTexture LastFrame
        {
            get
            {
                var frames = Frames;
                return frames[frames.Count - 1];
            }
        }

        private string SaveFolder
        {
            get { return Application.persistentDataPath + "/"; }
        }

        protected override void Awake()
        {
            base.Awake();
            Reset();

            GameController.RoundFinished += OnRoundFinished;
        }

        /// <summary>
        /// Unity calls this only while the component is enabled, after the camera has rendered.
        /// </summary>
        private void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            switch (_state)
            {
                    case State.TakingScreenshot:

                        var capturedFrame =  new CapturedFrame(new RenderTexture(_width, _height, 0, RenderTextureFormat.Default)
                            {
                                wrapMode = TextureWrapMode.Clamp,
                                filterMode = FilterMode.Bilinear,
                                anisoLevel = 0
                            });

                    // The watermark that TakeScreenshot turned on is still active here, so it is
                    // part of the copy; the callback that hides it runs afterwards.
                    Graphics.Blit(source, capturedFrame.RenderTexture);
                    _state = State.Idle;

                    _frames.Enqueue(capturedFrame);

                    _takeScreenshotCallback.SafeInvoke();
                    // Cleared after running, so a later render cannot repeat the callback.
                    _takeScreenshotCallback = null;
                    break;
            }

            // Passing the source through keeps the on-screen image unchanged; the component then
            // switches itself off until the next TakeScreenshot.
            Graphics.Blit(source, destination);
            enabled = false;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GameController.RoundFinished -= OnRoundFinished;
            ClearMemory();
        }

        /// <summary>
        /// Reset also calls this, so starting a new capture destroys any texture a caller still
        /// holds from LastFrame. RenderTextures are freed only by Destroy here, not by garbage
        /// collection.
        /// </summary>
        public void ClearMemory()
        {
            _state = State.Idle;

            foreach (var capturedFrame in _frames)
            {
                Destroy(capturedFrame.RenderTexture);
            }

            _frames.Clear();
        }

        private void Reset()
        {
            enabled = false;
            _state = State.Idle;

            // Example: _recordLength 3 and _framesPerSecond 20 give _maxFramesCount 60 and
            // FrameTime 0.05.
            _maxFramesCount = Mathf.RoundToInt(_recordLength * _framesPerSecond);
            FrameTime = 1f / _framesPerSecond;
            _lastProcessedFrameTimestamp = 0;
            ClearMemory();

                // Scales the capture so its longer side equals _portraitHeight while keeping the
                // screen's aspect. With _portraitHeight 480, a 1080×1920 portrait screen gives
                // 270×480 and a 1920×1080 landscape screen gives 480×270.
                if (Screen.height > Screen.width)
                {
                    _height = _portraitHeight;
                    _width = Mathf.RoundToInt(_portraitHeight * ((float)Screen.width / Screen.height));
                }
                else
                {
                    _width = _portraitHeight;
                    _height = Mathf.RoundToInt(_portraitHeight * ((float)Screen.height / Screen.width));
                }
        

        }

        public void Stop()
        {
            _state = State.Idle;
        }

        public void TakeScreenshot(Action takeScreenshotCallback = null,  bool showWaterMark  = true)
        {
            if (showWaterMark)
            {
                _watermark.SetActive(true);
            }

            Reset();
            {
                // Overrides the scaled size set by Reset, so screenshots are taken at full screen
                // resolution.
                _width = Screen.width;
                _height = Screen.height;

                _state = State.TakingScreenshot;
                this.enabled = true;
            }
            // Wraps the caller's callback so the watermark is hidden only after the frame has been
            // copied.
            _takeScreenshotCallback = () =>
            {
                if (showWaterMark)
                {
                    _watermark.SetActive(false);
                }
                takeScreenshotCallback.SafeInvoke();
            };
        }

        private void OnRoundFinished()
        {
            // Each finished round replaces the stored frame with a fresh screenshot.
            TakeScreenshot();
        }

        private enum State
        {
            TakingScreenshot,
            Idle
        }
    }
}
