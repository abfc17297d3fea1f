/*
 * Pairs a captured RenderTexture with a capture time offset; FramesRecorder queues these objects
 * and destroys their textures when it clears memory.
 */
using UnityEngine;

namespace Assets.Scripts.Services.ContentSharing
{
    public class CapturedFrame
    {
        private readonly RenderTexture _renderTexture;

        public CapturedFrame(RenderTexture renderTexture)
        {
            _renderTexture = renderTexture;
        }

        public RenderTexture RenderTexture
        {
            get { return _renderTexture; }
        }

        public float FrameCaptureTimeOffset { get; set; }
    }
}
