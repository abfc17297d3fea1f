/*
 * A window that replays recorded frames and offers to share a screenshot. Awake prepares the
 * LastMoments player, subscribes to round starts, and shows only the recorder's last frame. Show
 * switches it to the recorder's full frame list with the current points and hides the title. The
 * two-argument Show then sets the title to the new-highscore or princess-saved key and reveals it.
 * Hide also stops the LastMoments display.
 */
using System.Collections.Generic;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services.ContentSharing;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Components.GifRecording;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI
{
    public class ShareLastMomentsWindow : Window
    {
        [SerializeField] private LastMoments _lastMoments;
        [SerializeField] private TextLocalizator _titleLabelLocalizator;
        [SerializeField] private string _lkNewHighscore;
        [SerializeField] private string _lkPrincessSaved;
        [SerializeField] private TextMeshProUGUI _highscoreLabel;
        [SerializeField] private ButtonComponent _shareButton;
        [SerializeField] private ToggleButton _gifSettingsButton;
        [SerializeField] private GifSettingsWindow _gifSettingsWindow;
        [SerializeField] private GifEncodingProcess _gifEncodingProcess;

        private string _currentFullFilename;
        private bool _isRateTime;

        protected override void Awake()
        {
            base.Awake();
            _lastMoments.Initialize();
            // Subscribed in Awake and removed in OnDestroy, so the handler stays attached for the
            // window's lifetime, even while it is hidden.
            GameController.RoundStarted += OnRoundStarted;
            _lastMoments.Show(
                new List<RenderTexture>() {MonoSingleton<FramesRecorder>.Instance.LastFrame},
                MonoSingleton<FramesRecorder>.Instance.FrameTime);
        }

        private void OnRoundStarted()
        {
            _currentFullFilename = null;
        }

        private void OnEnable()
        {
            // The share handler is attached per enable and removed per disable, so it never stacks
            // across showings.
            _shareButton.Click += ShareButtonOnClick;
        }

        private void OnDisable()
        {
            _shareButton.Click -= ShareButtonOnClick;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GameController.RoundStarted -= OnRoundStarted;
        }

        public override void Show()
        {
            base.Show();
            // Hidden here so a plain Show leaves no stale title from an earlier round. The
            // overload below turns it back on after calling this.
            _titleLabelLocalizator.gameObject.SetActive(false);
            _highscoreLabel.text = GameController.Instance.Points.ToString();
            _lastMoments.Show(MonoSingleton<FramesRecorder>.Instance.Frames,
                MonoSingleton<FramesRecorder>.Instance.FrameTime);
        }

        public void Show(bool isNewHighscore, bool isRateTime)
        {
            // Must run first: it hides the title, so the key is set and the title reactivated only
            // afterwards.
            Show();
            _titleLabelLocalizator.SetLocalizationKey(isNewHighscore ? _lkNewHighscore : _lkPrincessSaved);
            _titleLabelLocalizator.gameObject.SetActive(true);
            _isRateTime = isRateTime;
        }

        public override void Hide(bool immediately)
        {
            base.Hide(immediately);
            _lastMoments.Hide();
        }


        private void ShareButtonOnClick(ButtonComponent buttonComponent)
        {
            // Shares only the single last frame as a screenshot, not the replayed sequence.
            MonoSingleton<SharingManager>.Instance.ShareScreenshot(
                MonoSingleton<FramesRecorder>.Instance.LastFrame);
        }
    }
}
