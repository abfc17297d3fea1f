// Stand-in for the Google Play Games plugin: the video capture client; capture is available and the overlay is only logged.
using System;
using UnityEngine;

namespace GooglePlayGames.BasicApi.Video
{
    public class VideoCapabilities
    {
    }

    public class VideoCaptureState
    {
    }

    // The game's own IVideoClient, VideoCaptureMode and CaptureOverlayStateListener live in the game's
    // assembly, so this client takes the capture mode and the listener as whatever the game passes.
    public class VideoClient
    {
        public bool IsCaptureSupported()
        {
            return true;
        }

        public void IsCaptureAvailable<TCaptureMode>(TCaptureMode captureMode, Action<ResponseStatus, bool> callback)
        {
            callback(ResponseStatus.Success, true);
        }

        public void ShowCaptureOverlay()
        {
            Debug.Log("PlayGames: video capture overlay shown");
        }

        // The overlay never changes state here, so a listener hears nothing.
        public void RegisterCaptureOverlayStateChangedListener(object listener)
        {
        }

        public void UnregisterCaptureOverlayStateChangedListener()
        {
        }
    }
}
