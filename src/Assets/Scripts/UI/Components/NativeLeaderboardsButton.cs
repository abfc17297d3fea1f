/*
 * Button that opens the native leaderboards when clicked. At Awake it shows the Google Play Games
 * view and hides the Game Center view, and its click handler is attached only while the object is
 * enabled.
 */
using Assets.Scripts.Services;
using UnityEngine;

namespace Assets.Scripts.UI.Components
{
    public class NativeLeaderboardsButton : ButtonComponent
    {
        [SerializeField] private NativeLeaderboards _nativeLeaderboards;
        [SerializeField] private GameObject _googlePlayGamesView;
        [SerializeField] private GameObject _gameCenterView;

        protected override void Awake()
        {
            base.Awake();
            _googlePlayGamesView.SetActive(true);
            _gameCenterView.SetActive(false);
        }

        private void OnEnable()
        {
            Click += OnClick;
        }
        
        private void OnDisable()
        {
            Click -= OnClick;
        }

        private void OnClick(ButtonComponent buttonComponent)
        {
            _nativeLeaderboards.Show();
        }
    }
}
