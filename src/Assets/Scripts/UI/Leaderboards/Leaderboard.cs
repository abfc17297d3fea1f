/*
 * Shows a ranked table of rows: at most _maxRecordsAmount of them, plus one extra slot for a
 * player ranked below them. Initialize turns the rows placed under _recordsParent into fake
 * profiles with their scores and destroys those rows. It then rebuilds the table from pooled
 * template copies and places the player by GameData.Highscore. Once a Facebook login succeeds,
 * friend profiles join the id map, the local highscore is sent and friends' highscores are
 * requested, and ProcessRecords lays out the reply. Rows live in _records keyed by zero-based
 * slot, so position N uses key N - 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using Assets.Scripts.Services.Facebook;
using Assets.Scripts.Services.ServerAPI;
using Assets.Scripts.Services.SocialNetworking;

using ServerSharedCode.Highscores;

using TMPro;

using UnityEngine;
using UnityEngine.UI;

using Object = UnityEngine.Object;

namespace Assets.Scripts.UI.Leaderboards
{
    public class Leaderboard : MonoBehaviour
    {
        [SerializeField]
        private LeaderboardRecord _template;

        [SerializeField]
        private RectTransform _recordsParent;

        [SerializeField]
        private int _maxRecordsAmount;

        [SerializeField]
        private Button _connectButton;

        [SerializeField]
        private TextMeshProUGUI _connectButtonLabel;

        [SerializeField]
        private Button _closeButton;

        [SerializeField]
        private TextMeshProUGUI _connectionProblemLabel;

        [SerializeField]
        private Animator _windowAnimator;

        [SerializeField]
        private Sprite _defaultPlayerAvatar;

        [SerializeField]
        private string _defaultPlayerName;

        private readonly Dictionary<int, LeaderboardRecord> _records = new Dictionary<int, LeaderboardRecord>();
        /// <summary>
        /// Scores of the scene-defined players, added from the highest score down.
        /// </summary>
        private readonly Dictionary<FakeUserProfile, int> _fakePlayersRecords = new Dictionary<FakeUserProfile, int>();
        /// <summary>
        /// Every id that can be resolved to a profile: the fake players first, then Facebook
        /// friends once they are loaded.
        /// </summary>
        private readonly Dictionary<string, IUserProfile> _leaderboardUsers = new Dictionary<string, IUserProfile>();

        /// <summary>
        /// The player's 1-based rank from the last ProcessRecords call.
        /// </summary>
        private int _currentPlayerPosition;
        private IUserProfile _playerProfile;
        /// <summary>
        /// Stops a second friends load from adding the same ids again, which Dictionary.Add would
        /// reject with an exception.
        /// </summary>
        private bool _areFriendsProcessed;

        private void OnEnable()
        {
            // The table is refreshed on every enable. A stored Facebook connection logs in again
            // without showing the button.
            UpdateRecords();
            if (SingletonResourcesAsset<GameSettings>.Instance.IsConnectedToFacebook)
            {
                MonoSingleton<SocialNetworksManager>.Instance.Authenticate(SocialNetworkType.Facebook, OnLoggedInToFacebook);
            }
            else
            {
                _connectButton.onClick.AddListener(OnConnectButtonClick);
            }
        }

        private void OnDisable()
        {
            _closeButton.onClick.RemoveListener(OnCloseButtonClick);
            _connectButton.gameObject.SetActive(false);
            _connectButton.onClick.RemoveListener(OnConnectButtonClick);
        }

        private void OnDestroy()
        {
            _connectButton.onClick.RemoveListener(OnConnectButtonClick);
            FacebookManager.FriendsLoaded -= OnFacebookFriendsLoaded;
            SingletonResourcesAsset<Client>.Instance.ReceivedHighscores -= OnReceivedHighscores;
        }

        public int GetLeaderboardRankIndex(int score)
        {
            // Ties rank ahead of the fake player. With scores 500, 300, 100, a score of 300 gives
            // index 1 and rank 2, and a score of 50 matches nothing, which gives rank 4.
            var index = _fakePlayersRecords.Values.OrderByDescending(v => v).ToList().FindIndex(elem => elem <= score);

            return (index == -1 ? _fakePlayersRecords.Count : index) + 1;
        }

        public void Initialize()
        {
            // This includes inactive rows, and each row parses its score from its label before the
            // sort below needs it.
            var recordComponents = _recordsParent.transform.GetComponentsInChildren<LeaderboardRecord>(true);
            foreach (var rc in recordComponents)
            {
                rc.Initialize();
            }

            recordComponents = recordComponents.OrderByDescending(r => r.Score).ToArray();
            int i = 0;
            foreach (var record in recordComponents)
            {
                // Sorting first makes the ids follow rank, so the highest scorer becomes fake0.
                var profile = new FakeUserProfile("fake" + i++, record.Nickname, record.Avatar);
                _leaderboardUsers.Add(profile.Id, profile);
                _fakePlayersRecords.Add(profile, record.Score);
                Object.Destroy(record.gameObject);
            }
            var playerData = SingletonResourcesAsset<GameSettings>.Instance.FacebookPlayerData;
            // Before any login, the player's row uses the stored Facebook data if present, or else
            // the default name and sprite. Both cases use the id Player.
            _playerProfile = playerData == null ? new FakeUserProfile("Player", _defaultPlayerName, _defaultPlayerAvatar) : new FakeUserProfile("Player", playerData.Nickname, playerData.Avatar ?? _defaultPlayerAvatar);
            UpdateRecords();
        }

        public void Show(bool isVisible, bool showCloseButton = true)
        {
            gameObject.SetActive(isVisible);
            _closeButton.gameObject.SetActive(showCloseButton);
            if (isVisible)
            {
                _windowAnimator.Play("Appear");
            }
        }

        private void OnCloseButtonClick()
        {
            Show(false);
        }

        private void OnConnectButtonClick()
        {
            // The button stays blocked until the login callback answers, so repeated taps don't
            // start more logins.
            _connectButton.interactable = false;
            MonoSingleton<SocialNetworksManager>.Instance.Authenticate(SocialNetworkType.Facebook, OnLoggedInToFacebook);
        }

        private void OnLoggedInToFacebook(bool isLoggedIn)
        {
            if (isLoggedIn)
            {
                _connectButton.onClick.RemoveListener(OnConnectButtonClick);
                _connectButton.gameObject.SetActive(false);
                // If friends are still loading, the handler waits for FriendsLoaded and returns
                // before the button is made interactable again.
                if (FacebookManager.Friends == null)
                {
                    FacebookManager.FriendsLoaded += OnFacebookFriendsLoaded;
                    return;
                }
                else
                {
                    OnFacebookFriendsLoaded();
                }
            }
            // A failed login re-enables the button for another try.
            _connectButton.interactable = true;
        }

        private void OnFacebookFriendsLoaded()
        {
            // Unsubscribing here makes each subscription fire only once.
            FacebookManager.FriendsLoaded -= OnFacebookFriendsLoaded;
            if (!_areFriendsProcessed)
            {
                foreach (var friend in FacebookManager.Friends)
                {
                    _leaderboardUsers.Add(friend.Id, friend);
                }
                _playerProfile = FacebookManager.PlayerProfile;
            }
            _areFriendsProcessed = true;
            SingletonResourcesAsset<Client>.Instance.ReceivedHighscores += OnReceivedHighscores;
            SingletonResourcesAsset<Client>.Instance.ReceivedSetHighscoreResponse += OnReceivedSetHighscoreResponse;

            SingletonResourcesAsset<Client>.Instance.SetHighscore(FacebookManager.PlayerProfile.Id, GameData.Highscore);
            // The requested ids include the fake players' ids as well as the friends'.
            SingletonResourcesAsset<Client>.Instance.RequestHighscores(FacebookManager.PlayerProfile.Id, GameData.Highscore, _leaderboardUsers.Keys.ToList());
        }

        private void OnReceivedSetHighscoreResponse(SetHighscoreResponseModel response)
        {
            SingletonResourcesAsset<Client>.Instance.ReceivedSetHighscoreResponse -= OnReceivedSetHighscoreResponse;
            if (response == null)
            {
                return;
            }
            // The server's value replaces the local highscore. A null reply leaves the local one
            // as it was.
            GameData.Highscore = response.SetValue;
        }

        private void OnReceivedHighscores(GetFacebookFriendsHighscoresResponseModel response)
        {
            SingletonResourcesAsset<Client>.Instance.ReceivedHighscores -= OnReceivedHighscores;
            // A null reply shows the connection problem label and keeps the current rows.
            _connectionProblemLabel.gameObject.SetActive(response == null);
            if (response == null)
            {
                return;
            }
            ProcessRecords(response.FriendsHighscores, response.PlayerPosition, response.PlayerHighscore);
        }

        private LeaderboardRecord SetLeaderboardRecord(int position, IUserProfile userProfile, int highscore, bool isUserRecord)
        {
            LeaderboardRecord record;
            // With _maxRecordsAmount 10, position 3 uses slot 2, and position 57 uses slot 10, the
            // extra row after the visible ones, which is still labelled 57.
            var index = position > _maxRecordsAmount ? _maxRecordsAmount : position - 1;
            if (_records.ContainsKey(index))
            {
                record = _records[index];
                record.gameObject.SetActive(true);
            }
            else
            {
                // A slot with no row yet gets a new copy of the template.
                record = _records[index] = Instantiate(this._template);
            }
            record.Id = userProfile.Id;
            record.Position = position;
            record.Nickname = userProfile.Username;
            record.Score = highscore;
            record.IsUserRecord = isUserRecord;
            if (userProfile is FakeUserProfile)
                record.ApplyTranslation();
            if (userProfile.Avatar == null)
            {
                // The callback sets the sprite later, on this row if it still shows this user.
                userProfile.LoadAvatar(() =>
                {
                    if (record.Id == userProfile.Id)
                        record.Avatar = userProfile.Avatar;
                });
            }
            else
            {
                record.Avatar = userProfile.Avatar;
            }
            record.transform.SetParent(_recordsParent, false);
            // The sibling index matches the slot, so rows stack in rank order.
            record.transform.SetSiblingIndex(index);
            return record;
        }

        private void ProcessRecords(ICollection<HighscoreTableRecord> records, int playerPosition, int playerHighscore)
        {
            _currentPlayerPosition = playerPosition;
            // Records are taken in the order given and numbered from 1. The player's position is
            // skipped so the player's row can take it.
            var currentPosition = 1;
            foreach (var record in records)
            {
                if (currentPosition > _maxRecordsAmount)
                {
                    break;
                }
                IUserProfile userProfile = null;
                if (_leaderboardUsers.ContainsKey(record.FacebookId))
                {
                    userProfile = _leaderboardUsers[record.FacebookId];
                }
                var receivedHighscore = record.Highscore;
                // Example: with the player at 2 and three friends, the friends get positions 1, 3
                // and 4.
                if (currentPosition == playerPosition)
                {
                    ++currentPosition;
                }
                // An unknown id is logged and skipped without using up a position.
                if (userProfile == null)
                {
                    Debug.LogError("Unable to get UserProfile for " + record.FacebookId);
                    continue;
                }
                SetLeaderboardRecord(currentPosition++, userProfile, receivedHighscore, false);
            }
            SetLeaderboardRecord(playerPosition, _playerProfile, playerHighscore, true);
            // Rows with keys from records.Count + 1 upward are hidden, so leftover rows from a
            // longer earlier table disappear.
            if (records.Count + 1 < _records.Count)
            {
                var i = records.Count + 1;
                do
                {
                    _records[i++].gameObject.SetActive(false);
                } while (i < _records.Count);
            }
        }

        private void UpdateRecords()
        {
            _connectionProblemLabel.gameObject.SetActive(false);
            _connectButton.gameObject.SetActive(!SingletonResourcesAsset<GameSettings>.Instance.IsConnectedToFacebook);
            _connectButton.interactable = true;
            _closeButton.onClick.AddListener(OnCloseButtonClick);
            var playerHighscore = GameData.Highscore;
            // While there are fewer rows than fake players, as before the first fill, the table is
            // rebuilt from the fake scores.
            if (_records.Count < _fakePlayersRecords.Count)
            {
                // The rank is one past the first stored score that is not above the player's:
                // scores 500, 300, 100 with 200 give rank 3. If nothing matches, FindIndex gives
                // -1, the sum is 0, and the player goes last at rank 4.
                var index = _fakePlayersRecords.Values.ToList().FindIndex(elem => elem <= playerHighscore) + 1;
                index = index > 0 ? index : _fakePlayersRecords.Count + 1;
                ProcessRecords(_fakePlayersRecords.Select(pair => new HighscoreTableRecord
                {
                    FacebookId = pair.Key.Id,
                    Highscore = pair.Value
                }).ToList(), index, playerHighscore);
            }
            else if (_currentPlayerPosition <= _maxRecordsAmount)
            {
                // Otherwise only the player's row moves, and the new rank comes from the rows
                // taken in slot order.
                var index = _records.OrderBy(pair => pair.Key).Select(pair => pair.Value).ToList().FindIndex(record => record.Score <= playerHighscore) + 1;
                index = index > 0 ? index : _records.Count + 1;
                if (index != _currentPlayerPosition)
                {
                    // Rows between the new and old rank move down by one, each copying the row
                    // above it. Moving from 5 to 2 copies slot 3 into 4, slot 2 into 3 and slot 1
                    // into 2, and then the player fills slot 1 at position 2. A worse rank than
                    // before leaves the loop empty.
                    for (var i = _currentPlayerPosition - 1; i >= index; --i)
                    {
                        _records[i].Nickname = _records[i - 1].Nickname;
                        _records[i].Score = _records[i - 1].Score;
                        _records[i].Position = i + 1;
                        _records[i].Avatar = _records[i - 1].Avatar;
                        _records[i].IsUserRecord = _records[i - 1].IsUserRecord;
                    }
                    _currentPlayerPosition = index;
                }
                SetLeaderboardRecord(_currentPlayerPosition, _playerProfile, playerHighscore, true);
            }
        }
    }
}
