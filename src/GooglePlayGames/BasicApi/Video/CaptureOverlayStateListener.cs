namespace GooglePlayGames.BasicApi.Video
{
    /// <summary>
    /// Interface to be implemented by a class to listen on video capture
    /// overlay state change events.
    /// </summary>
    public interface CaptureOverlayStateListener
    {
        /// <summary>
        /// Called with every overlay state change.
        /// </summary>
        void OnCaptureOverlayStateChanged(VideoCaptureOverlayState overlayState);
    }
}
