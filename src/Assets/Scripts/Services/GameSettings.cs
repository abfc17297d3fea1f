/*
 * Holds game configuration and saved player state behind static accessors. Tuning values such as
 * the character list, tower prices and unlock rounds live in serialized fields of the single
 * instance reached through Instance, and their static getters just read those fields. Per-player
 * flags, counters and times live in PlayerPrefs under fixed keys. Some are read and written
 * directly, while others are wrapped in lazily created Observable objects whose Changed handler
 * writes each new value back. Facebook player data is kept in its own binary file under the
 * persistent data path.
 */
using Assets.Scripts.Extentions;
using Assets.Scripts.Services.Facebook;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Services
{
    /// <summary>
    /// ExecuteInEditMode lets Unity run this class's callbacks in the editor as well as in play
    /// mode.
    /// </summary>
    [ExecuteInEditMode]
    public class GameSettings : SingletonResourcesAsset<GameSettings>
    {
        /// <summary>
        /// GameProgress uses the order of this list as bit positions for saved helmets, so
        /// reordering or removing entries changes how existing saves decode.
        /// </summary>
        [SerializeField]
        private List<CharacterController> _charactersList;
        [SerializeField]
        private float _goldAdsPeriod;

        [SerializeField]
        private int[] _towerLevelPrices;
        [SerializeField]
        private int _towerUnlockRound;
        [SerializeField]
        private int _recordButtonUnlockRound;
        [SerializeField]
        private float _tempOfferWindowDisplayTimeOffset;
        [SerializeField]
        private float _tempOfferTestDriveTimeOffset;
        [SerializeField]
        private int _reviveUnlockRound;

        [SerializeField]
        private int _kingsChestStartCoinsReward;

        /// <summary>
        /// Each static getter in this group reads the matching serialized field of Instance, so the
        /// values come from the asset's inspector data.
        /// </summary>
        public static List<CharacterController> CharactersList
        {
            get { return Instance._charactersList; }
        }
        
        public static int[] TowerLevelPrices
        {
            get { return Instance._towerLevelPrices; }
        }

        public static int TowerUnlockRound
        {
            get { return Instance._towerUnlockRound; }
        }

        public static int RecordButtonUnlockRound
        {
            get { return Instance._recordButtonUnlockRound; }
        }

        public static float TempOfferWindowDisplayTimeOffset
        {
            get { return Instance._tempOfferWindowDisplayTimeOffset; }
        }

        public static float TempOfferTestDriveTimeOffset
        {
            get { return Instance._tempOfferTestDriveTimeOffset; }
        }

        public static int ReviveUnlockRound
        {
            get { return Instance._reviveUnlockRound; }
        }

        public static int KingsChestStartCoinsReward
        {
            get { return Instance._kingsChestStartCoinsReward; }
        }

        private static Observable<int> _gameSessionsAmount;

        /// <summary>
        /// This is an instance property, unlike most here. It reads true only when the stored value
        /// is exactly 1, while the flags below count any positive value as true.
        /// </summary>
        public bool IsConnectedToFacebook
        {
            get { return PlayerPrefs.GetInt("IsConnectedToFacebook", 0) == 1; }
            set { PlayerPrefs.SetInt("IsConnectedToFacebook", value ? 1 : 0); }
        }

        public static Observable<int> GameSessionsAmount
        {
            get
            {
                // The wrapper is created once: the stored count seeds it, and the subscription
                // writes every later change back under the same key. Callers must change the value
                // through the returned object for it to persist.
                if (_gameSessionsAmount == null)
                {
                    _gameSessionsAmount = new Observable<int>(PlayerPrefs.GetInt("PlayerSessionNum", 0));
                    _gameSessionsAmount.Changed += changedValue => PlayerPrefs.SetInt("PlayerSessionNum", changedValue);
                }

                return _gameSessionsAmount;
            }
        }

        public string Language
        {
            get { return PlayerPrefs.GetString("Lang", string.Empty); }
            set { PlayerPrefs.SetString("Lang", value); }
        }

        private static string FacebookPlayerDataFullPath
        {
            get { return Application.persistentDataPath + "/FacebookPlayerData"; }
        }

        public FacebookData FacebookPlayerData
        {
            get
            {
                // A missing file yields null instead of an exception, so callers must handle the
                // no-data case.
                if (!System.IO.File.Exists(FacebookPlayerDataFullPath))
                    return null;

                using (var file = System.IO.File.OpenRead(FacebookPlayerDataFullPath))
                using (var reader = new System.IO.BinaryReader(file))
                {
                    var bytes = reader.ReadAllBytes();
                    // The ToObject extension turns the bytes back into an object, and anything
                    // that is not FacebookData also comes back as null through the as cast.
                    return bytes.ToObject() as FacebookData;
                }
            }
            set
            {
                // File.Create truncates an existing file, so each write replaces the previous data
                // entirely.
                using (var file = System.IO.File.Create(FacebookPlayerDataFullPath))
                using (var writer = new System.IO.BinaryWriter(file))
                {
                    writer.Write(value.ToByteArray());
                }
            }
        }

        private static Observable<int> _kingChestsAmount;
        public static Observable<int> KingChestsAmount
        {
            get
            {
                if (_kingChestsAmount == null)
                {
                    // This uses the same lazy pattern as GameSessionsAmount under its own key,
                    // starting from 0 when nothing is saved.
                    _kingChestsAmount = new Observable<int>(PlayerPrefs.GetInt("KingsChestNum", 0));
                    _kingChestsAmount.Changed += changedValue => PlayerPrefs.SetInt("KingsChestNum", changedValue);
                }

                return _kingChestsAmount;
            }
        }

        public static bool DontAskForNotification
        {
            get { return PlayerPrefs.GetInt("NotifAsk", 0) > 0; }
            set
            {
                PlayerPrefs.SetInt("NotifAsk", value ? 1 : 0);
            }
        }

        public static bool IsRateButtonPressed
        {
            get { return PlayerPrefs.GetInt("RateUsPressed", 0) > 0; }
            set { PlayerPrefs.SetInt("RateUsPressed", value ? 1 : 0); }
        }

        public static bool IsFollowUsPressed
        {
            get { return PlayerPrefs.GetInt("FollowUsPressed", 0) > 0; }
            set { PlayerPrefs.SetInt("FollowUsPressed", value ? 1 : 0); }
        }

        public static DateTime NextTestDriveTime
        {
            // The time is kept as the string form of DateTime.ToBinary. With nothing saved, the
            // default "0" gives DateTime.FromBinary(0), which equals DateTime.MinValue.
            get { return DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("NextTestDriveTime", "0"))); }
            set { PlayerPrefs.SetString("NextTestDriveTime", value.ToBinary().ToString()); }
        }

        private static Observable<DateTime> _nextAdTime;
        public static Observable<DateTime> NextAdTime
        {
            get
            {
                if (_nextAdTime == null)
                {
                    // Unlike NextTestDriveTime, a stored 0 is not decoded into DateTime.MinValue.
                    var nextAdTimePureValue = Convert.ToInt64(PlayerPrefs.GetString("NextAdTime", "0"));

                    //if it's the first launch - take current time
                    _nextAdTime = new Observable<DateTime>(nextAdTimePureValue == 0 ? UnbiasedTime.Instance.Now() : DateTime.FromBinary(nextAdTimePureValue));
                    // Changes are stored in the same ToBinary string form, which keeps the
                    // DateTime Kind along with the ticks.
                    _nextAdTime.Changed += changedValue => PlayerPrefs.SetString("NextAdTime", changedValue.ToBinary().ToString());
                }

                return _nextAdTime;
            }
        }

        public static float GoldAdsPeriod
        {
            get { return Instance._goldAdsPeriod; }
        }

        public static bool IsLocalSocialAutoAuthenticationRequired
        {
            get { return PlayerPrefs.GetInt("IsSocialAutoAuthenticationRequired", 0) > 0; }
            set { PlayerPrefs.SetInt("IsSocialAutoAuthenticationRequired", value ? 1 : 0); }
        }

        private static Observable<int> _adsCompleted;
        public static Observable<int> AdsCompleted
        {
            get
            {
                if (_adsCompleted == null)
                {
                    // This counter follows the same lazy pattern, persisted under the
                    // "AdsCompleted" key.
                    _adsCompleted = new Observable<int>(PlayerPrefs.GetInt("AdsCompleted", 0));
                    _adsCompleted.Changed += changedValue => PlayerPrefs.SetInt("AdsCompleted", changedValue);
                }

                return _adsCompleted;
            }
        }
    }
}
