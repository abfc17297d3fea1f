namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Overlay states; 0 is not used.
    /// </summary>
    public enum VideoCaptureOverlayState
    {
        Unknown = -1,

        /// <summary>
        /// The capture overlay UI is being displayed in an activity.
        /// </summary>
        Shown = 1,

        /// <summary>
        /// Shown->Started: the user has started a video capture
        ///                 from their device.
        /// </summary>
        Started = 2,

        /// <summary>
        /// Shown->Stopped: the user has started then stopped video
        ///                 capture from their device without stopping
        ///                 the game. The overlay will remain up so
        ///                 the user may still navigate to the media
        ///                 gallery to view this video.
        /// </summary>
        Stopped = 3,

        /// <summary>
        /// The overlay was closed.
        /// </summary>
        Dismissed = 4,
    }
}
