/*
 * Records gameplay video on Android through the Google Play Games video capture overlay.
 * StartRecording signs in to Google Play Games, registers this object once as the overlay state
 * listener, checks that file capture is available and then opens the overlay, where the player
 * controls recording. The overlay reports its state through OnCaptureOverlayStateChanged, and
 * IsRecording is read from that stored state. Start registers the listener if the player is
 * already signed in, and OnDestroy unregisters it.
 */
using Assets.Scripts.Extentions;
using Assets.Scripts.Services.SocialNetworking;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.Events;
using GooglePlayGames.BasicApi.Video;

namespace Assets.Scripts.Services.ContentSharing.Video
{
    public class AndroidVideoRecorder : MonoSingleton<AndroidVideoRecorder>, IVideoRecorder, CaptureOverlayStateListener
    {
        private VideoCaptureOverlayState _overlayState;
        /// <summary>
        /// True while this object is registered as the overlay listener; it blocks a second
        /// registration and decides whether OnDestroy unregisters.
        /// </summary>
        private bool _isSubscribed;

        bool IVideoRecorder.IsAvailable
        {
            get { return PlayGamesPlatform.Instance.Video.IsCaptureSupported(); }
        }

        bool IVideoRecorder.IsRecording
        {
            // Only the Started overlay state counts as recording; any other reported state, or
            // none received yet, reads as not recording.
            get { return _overlayState == VideoCaptureOverlayState.Started; }
        }

        void IVideoRecorder.StartRecording()
        {
            SocialNetworksManager.Instance.Authenticate(SocialNetworkType.GooglePlayGames, isAuthenticated =>
            {
                // When sign-in fails, nothing further happens and nothing is logged.
                if (isAuthenticated)
                {
                    if (!_isSubscribed)
                    {
                        PlayGamesPlatform.Instance.Video.RegisterCaptureOverlayStateChangedListener(this);
                        _isSubscribed = true;
                    }

                    // File capture mode is checked first; a successful status with isAvailable
                    // false is only logged and the overlay is not opened.
                    PlayGamesPlatform.Instance.Video.IsCaptureAvailable(VideoCaptureMode.File,
                        (status, isAvailable) =>
                        {
                            if (CommonTypesUtil.StatusIsSuccess(status))
                            {
                                if (isAvailable)
                                {
                                    PlayGamesPlatform.Instance.Video.ShowCaptureOverlay();
                                }
                                else
                                {
                                    Debug.Log(
                                        "Video capture is unavailable. Probably, overlay is already open.");
                                }
                            }
                            else
                            {
                                Debug.LogError("Unable to start video capture: " + status);
                            }
                        });
                }
            });
        }

        void IVideoRecorder.StopRecording()
        {
        }

        void IVideoRecorder.Share()
        {
        }

        #region CaptureOverlayStateListener implementation

        void CaptureOverlayStateListener.OnCaptureOverlayStateChanged(VideoCaptureOverlayState overlayState)
        {
            // Overwritten on every state change; IsRecording reads the latest value.
            _overlayState = overlayState;
        }

        #endregion

        private void Start()
        {
            if (SocialNetworksManager.IsAuthenticated(SocialNetworkType.GooglePlayGames))
            {
                PlayGamesPlatform.Instance.Video.RegisterCaptureOverlayStateChangedListener(this);
                _isSubscribed = true;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (_isSubscribed &&
                SocialNetworksManager.IsAuthenticated(SocialNetworkType.GooglePlayGames))
            {
                PlayGamesPlatform.Instance.Video.UnregisterCaptureOverlayStateChangedListener();
                _isSubscribed = false;
            }
        }
    }
}
