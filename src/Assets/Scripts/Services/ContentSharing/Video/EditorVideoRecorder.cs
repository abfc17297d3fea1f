/*
 * Implements IVideoRecorder for the Unity editor: it reports itself as available but not
 * recording, and start, stop and share only write a log message.
 */
using UnityEngine;

namespace Assets.Scripts.Services.ContentSharing.Video
{
    public class EditorVideoRecorder : IVideoRecorder
    {
        void IVideoRecorder.StartRecording()
        {
            Debug.Log("StartRecording in editor mode does nothing...");
        }

        void IVideoRecorder.StopRecording()
        {
            Debug.Log("StopRecording in editor mode does nothing...");
        }

        void IVideoRecorder.Share()
        {
            Debug.Log("Share in editor mode does nothing...");
        }

        bool IVideoRecorder.IsRecording
        {
            get { return false; }
        }

        bool IVideoRecorder.IsAvailable
        {
            get { return true; }
        }
    }
}
