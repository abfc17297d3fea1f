/*
 * One table row, showing rank, avatar, nickname and score. Its background colour depends on
 * whether it is the player's row and on whether its position is even or odd. Setting Position or
 * IsUserRecord recolours the row at once. Score keeps an integer copy beside the label text, and
 * for a row built in the scene Initialize fills that copy from the label.
 */
using System;

using TMPro;

using UnityEngine;
using UnityEngine.UI;

using Image = UnityEngine.UI.Image;

namespace Assets.Scripts.UI.Leaderboards
{
    public class LeaderboardRecord : MonoBehaviour
    {
        [SerializeField]
        private Image _background;

        [SerializeField]
        private TextMeshProUGUI _positionLabel;

        [SerializeField]
        private Image _avatarImage;

        [SerializeField]
        private TextMeshProUGUI _nicknameLabel;

        [SerializeField]
        private TextMeshProUGUI _scoresLabel;

        [SerializeField]
        private Color _defaultBackgroundColorOdd;

        [SerializeField]
        private Color _defaultBackgroundColorEven;

        [SerializeField]
        private Color _playerBackgroundColorOdd;

        [SerializeField]
        private Color _playerBackgroundColorEven;

        private bool _isUserRecord;
        private int _score;
        /// <summary>
        /// The position is -1 until one is set, which counts as odd because -1 % 2 is -1.
        /// </summary>
        private int _position = -1;

        public void Initialize()
        {
            // The label must hold plain integer text, or Convert.ToInt32 throws a FormatException.
            this._score = Convert.ToInt32(this._scoresLabel.text);
        }

        public string Id { get; set; }

        public bool IsUserRecord
        {
            get { return _isUserRecord; }
            set
            {
                _isUserRecord = value;
                UpdateBackgroundColor();
            }
        }

        public int Position
        {
            get { return _position; }
            set
            {
                _position = value;
                _positionLabel.text = value.ToString();
                UpdateBackgroundColor();
            }
        }

        public Sprite Avatar
        {
            get { return _avatarImage.sprite; }
            set { _avatarImage.sprite = value; }
        }

        public string Nickname
        {
            get { return _nicknameLabel.text; }
            set { _nicknameLabel.text = value; }
        }

        public int Score
        {
            get { return _score; }
            set
            {
                _score = value;
                _scoresLabel.text = value.ToString();
            }
        }

        private void UpdateBackgroundColor()
        {
            // Example: the player's row at position 4 gets the even player colour, while other
            // rows use the default pair.
            _background.color = IsUserRecord ? _position % 2 == 0 ? _playerBackgroundColorEven : _playerBackgroundColorOdd : _position % 2 == 0 ? _defaultBackgroundColorEven : _defaultBackgroundColorOdd;
        }

        public void ApplyTranslation()
        {
            // Only called for fake profiles, whose nicknames come from the rows placed in the
            // scene.
            _nicknameLabel.gameObject.AddComponent<TextLocalizator>();
        }
    }
}
