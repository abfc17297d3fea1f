namespace GooglePlayGames.BasicApi.Video
{
    using System;

    /// <summary>
    /// Provides access to capture video from the game and allows game
    /// players to share video clips with their friends
    /// </summary>
    ///
    /// <remarks>
    /// As a game developer, you may want to record video clips from
    /// gameplay. This may be of interest for a number of reasons:
    /// <ol>
    /// <li>
    /// You can display a video replay in your social streams
    /// allowing the player and family andfriends to watch their
    /// best moments from a game.
    /// </li>
    /// <li>
    /// You can allow a player make a highlight video from a
    /// complete gameplay session
    /// </li>
    /// <li>
    /// You can record a video from a game to create tutorials
    /// and gameplay videos.
    /// </li>
    /// <li>
    /// You may want to share videos with other players. Sharing
    /// videos may help drive interest in your game and promote
    /// virality.
    /// </li></ol>
    ///
    /// The Video Capture API provides support for recording and
    /// sharing gameplay directly from a game and automatically
    /// includes all of the sound and music. To share a video, the
    /// player just chooses the video in their media gallery, add a
    /// comments and shares through Google Plus or other.
    ///
    /// To use the API, your game must be enabled for video capture
    /// and sharing. You can enable video sharing in the Games
    /// Section of the Google Play Developer Console.
    /// </remarks>
    public interface IVideoClient
    {
        /// <summary>
        /// Asynchronously gets capabilities to use for a video capture.
        /// </summary>
        /// <param name="callback">Callback to receive the result.</param>
        void GetCaptureCapabilities(
            Action<ResponseStatus, VideoCapabilities> callback);

        /// <summary>
        /// Show user controls for starting/stopping video recording
        /// and other video customization options. This may be called
        /// multiple times. Ensure you check the support to capture
        /// before showing these controls using
        /// <see cref="IsCaptureSupported"/>.
        /// </summary>
        void ShowCaptureOverlay();

        /// <summary>
        /// Asynchronously get current capture state.
        /// </summary>
        /// <remarks>
        /// You can use this flag to display customized UI on your own
        /// to allow users to change video settings and there is no
        /// effect when the overlay UI is shown.
        /// </remarks>
        /// <param name="callback">Callback to receive the result.</param>
        void GetCaptureState(Action<ResponseStatus, VideoCaptureState> callback);

        /// <summary>
        /// Checks if the specified capture mode is available. You may
        /// want to use this to display your own UI. Keep in mind that
        /// the user may have disabled capture mode for various
        /// reasons.
        /// </summary>
        /// <param name="captureMode">VideoCaptureMode.</param>
        /// <param name="callback">Callback to receive the result.</param>
        void IsCaptureAvailable(
            VideoCaptureMode captureMode,
            Action<ResponseStatus, bool> callback);

        /// <summary>
        /// Checks if video capture is supported.
        /// </summary>
        /// <remarks>
        /// This method is only a synchronous check.
        /// There may be still some cases where it returns true, but
        /// the service cannot be used (for example if the phone is
        /// currently in use by another application or if there is not
        /// enough space). In those cases, the return status of other
        /// methods in this API will report a failure and should be
        /// handled as such.
        /// </remarks>
        /// <returns><c>true</c>, if capture is supported, <c>false</c> otherwise.</returns>
        bool IsCaptureSupported();

        /// <summary>
        /// Regsiter a capture overlay state listener
        /// </summary>
        /// <remarks>
        /// Use this method to intercept on overlay state events.
        /// Registering once won't reset status of previously
        /// registered state listeners.
        /// </remarks>
        /// <param name="listener">An event listener interface</param>
        void RegisterCaptureOverlayStateChangedListener(
            CaptureOverlayStateListener listener);

        /// <summary>
        /// Unregsiter a capture overlay state listener.
        /// </summary>
        /// <remarks>
        /// Use this method to stop listening on overlay state events.
        /// Currently only one overlay state listener can be registered
        /// at a time, and unregister call will always success.
        /// </remarks>
        void UnregisterCaptureOverlayStateChangedListener();
    }
}
