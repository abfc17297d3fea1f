/*
 * Contract for gameplay video recording: availability, recording state, start, stop and share.
 */
namespace Assets.Scripts.Services.ContentSharing.Video
{
    public interface IVideoRecorder
    {
        bool IsAvailable { get; }
        bool IsRecording { get; }

        void StartRecording();
        void StopRecording();
        void Share();
    }
}
