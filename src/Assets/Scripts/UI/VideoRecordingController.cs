/*
 * Links a record toggle to the Android video recorder: turning it on starts recording, and turning
 * it off stops the recording and then shares it. Every frame the toggle is hidden while recording
 * runs, and it is shown again only while the start menu reports itself shown.
 */
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using Assets.Scripts.Services.ContentSharing.Video;
using UnityEngine;

namespace Assets.Scripts.UI
{
    public class VideoRecordingController : MonoBehaviour
    {
        [SerializeField] private Components.ToggleComponent _recorderToggle;

        private IVideoRecorder _videoRecorder;

        private void Awake()
        {
            _recorderToggle.State.Changed += RecordToggleStateOnChanged;
            _videoRecorder = AndroidVideoRecorder.Instance;
        }

        private void Update()
        {
            // Returning here keeps the toggle hidden during recording, even on the start menu.
            if (_videoRecorder.IsRecording)
            {
                _recorderToggle.Hide(false);
                return;
            }

            if (StartMenuScreen.IsShown)
            {
                _recorderToggle.Show();
            }
        }

        private void OnDestroy()
        {
            _recorderToggle.State.Changed -= RecordToggleStateOnChanged;
        }

        private void FinishVideoRecording()
        {
            // Recording is stopped before Share is called.
            _videoRecorder.StopRecording();
            _videoRecorder.Share();
        }

        private void RecordToggleStateOnChanged(bool isOn)
        {
            if (isOn)
            {
                _videoRecorder.StartRecording();
            }
            else
            {
                FinishVideoRecording();
            }
        }
    }
}
