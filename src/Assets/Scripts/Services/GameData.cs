/*
 * Persists player progress and settings in Unity PlayerPrefs through static nested classes grouped
 * by feature. Values routed through the private Storage class are written as base64 text of an MD5
 * hash followed by the value bytes, with the first and last bytes swapped. A read that fails the
 * format, length or hash check returns the caller's default instead. The settings, tutorial,
 * premium-pack, chest and sync groups write PlayerPrefs directly. Several values are created
 * lazily as observables whose Changed handler writes each new value back. Every Storage read first
 * runs CryptographicMigration, which converts older plain values once; TowerMigration separately
 * refunds coins for an older tower level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Assets.Scripts.DailyQuests;
using Assets.Scripts.Extentions;
using Assets.Scripts.Extentions.SecureTypes;
using Assets.Scripts.Tutorial;
using Assets.Scripts.UI.LockedChests;
using UnityEngine;

namespace Assets.Scripts.Services
{
    /// <summary>
    /// Static entry point for saved data, with no instance state beyond lazily created caches. The
    /// top-level properties read and write storage on every access, except NextGiftTime, which is
    /// cached.
    /// </summary>
    public static class GameData
    {
        #region Common data variables

        /// <summary>
        /// Backing field for NextGiftTime, created on first access so the stored value is read only
        /// once per run.
        /// </summary>
        private static Observable<DateTime> _nextGiftTime;

        /// <summary>
        /// Stored through the hashed Storage, so an unreadable or altered value reads back as
        /// TutorialStage.Unset rather than an arbitrary stage.
        /// </summary>
        public static TutorialStage TutorialStage
        {
            get { return (TutorialStage) Storage.GetInt("TutorialStage", (int) TutorialStage.Unset); }
            set { Storage.Set("TutorialStage", (int) value); }
        }

        /// <summary>
        /// Encoded boolean that defaults to false when the key is missing or fails validation, so
        /// the tutorial shows again in that case.
        /// </summary>
        public static bool IsQuestsTutorialComplete
        {
            get
            {
                return Storage.GetBoolean("IsQuestsTutorialComplete");
            }
            set
            {
                Storage.Set("IsQuestsTutorialComplete", value);
            }
        }

        public static bool IsHelmetsTutorialComplete
        {
            get
            {
                return Storage.GetBoolean("IsHelmetsTutorialComplete");
            }
            set
            {
                Storage.Set("IsHelmetsTutorialComplete", value);
            }
        }

        /// <summary>
        /// Kept under the key "BestScore", which CryptographicMigration reads as a plain int before
        /// rewriting it in encoded form.
        /// </summary>
        public static int Highscore
        {
            get { return Storage.GetInt("BestScore"); }
            set
            {
                Storage.Set("BestScore", value);
            }
        }


        /// <summary>
        /// Encoded under "GiftTowerChest", the same key that an older plain int used;
        /// CryptographicMigration converts that int on its first run.
        /// </summary>
        public static bool IsTowerGiftChestOpened
        {
            get { return Storage.GetBoolean("GiftTowerChest"); }
            set
            {
                Storage.Set("GiftTowerChest", value);
            }
        }

        /// <summary>
        /// Lazily wraps the stored time in an observable. When no valid value exists, the default
        /// is one hour before the unbiased current time, so a new player sees the gift as already
        /// due. The Changed handler writes each new value back through Storage, so callers only
        /// assign Value.
        /// </summary>
        public static Observable<DateTime> NextGiftTime
        {
            get
            {
                if (_nextGiftTime == null)
                {
                    // Reading here goes through Storage.Get, which calls
                    // CryptographicMigration.Start. That call returns at once if the migration
                    // flag is already set, which happens before the migration itself touches this
                    // property.
                    _nextGiftTime = new Observable<DateTime>(Storage.GetDateTime("NextGiftTime", UnbiasedTime.Instance.Now().AddHours(-1)));
                    _nextGiftTime.Changed += changedValue => Storage.Set("NextGiftTime", changedValue);
                }
                return _nextGiftTime;
            }
        }

        /// <summary>
        /// Plain PlayerPrefs string with no hash check; "0" is returned when nothing has been
        /// stored yet.
        /// </summary>
        public static string GameVersion
        {
            get { return PlayerPrefs.GetString("GameVersion", "0"); }
            set { PlayerPrefs.SetString("GameVersion", value); }
        }

        /// <summary>
        /// Plain PlayerPrefs int used as a flag, where 1 means true and any other stored number
        /// reads as false.
        /// </summary>
        public static bool WasPrincessSaved
        {
            get { return PlayerPrefs.GetInt("IsPrincessWasSaved", 0) == 1; }
            set { PlayerPrefs.SetInt("IsPrincessWasSaved", value ? 1 : 0); }
        }

        #endregion

        // Safety storage (with ability to moderate settings in file)
        private static class Storage
        {
            /// <summary>
            /// Stored layout: 16 MD5 bytes, then the value bytes, base64 encoded. The hash covers
            /// the reversed key bytes plus the value, so a value copied to another key fails the
            /// check. Example: an int takes 4 bytes, giving 20 bytes in total and 28 base64
            /// characters.
            /// </summary>
            private static void Set(string key, byte[] byteRepresentation)
            {
                using (var md5 = MD5.Create())
                {
                    var hash = md5.ComputeHash(GetHashData(key, byteRepresentation));
                    var fullData = Combine(hash, byteRepresentation);

                    // Swapping the first and last bytes means the stored text does not start with
                    // the plain hash; Get undoes the same swap before it splits hash from data.
                    Swap(fullData, 0, fullData.Length - 1);

                    PlayerPrefs.SetString(key, Convert.ToBase64String(fullData));
                }
            }
            
            /// <summary>
            /// Returns the value bytes, or null when the key is missing or empty, is not valid
            /// base64, is shorter than a 16-byte hash, or has a hash that does not match. Every
            /// typed getter turns that null into its default value.
            /// </summary>
            private static byte[] Get(string key)
            {
                // Runs the one-time migration before any encoded read, so old plain values are
                // converted before they could be mistaken for encoded ones.
                CryptographicMigration.Start();

                var base64String = PlayerPrefs.GetString(key, null);
                // The regex check keeps malformed text away from Convert.FromBase64String, which
                // throws FormatException. A value stored in another format therefore reads back as
                // missing instead of throwing.
                if (!string.IsNullOrEmpty(base64String) && Regex.IsMatch(base64String, "^(?:[A-Za-z0-9+/]{4})*(?:[A-Za-z0-9+/]{2}==|[A-Za-z0-9+/]{3}=)?$"))
                {
                    var fullDataArray = Convert.FromBase64String(base64String);
                    // An MD5 hash is 16 bytes, so anything shorter cannot hold a hash. Exactly 16
                    // bytes gives an empty value, which is valid for an empty string.
                    if (fullDataArray.Length < 16)
                    {
                        return null;
                    }

                    // Undoes the swap made in Set. This has to happen before the copy and the hash
                    // compare, because the swapped bytes fall inside the hash and inside the last
                    // data byte.
                    Swap(fullDataArray, 0, fullDataArray.Length - 1);

                    var dataArray = new byte[fullDataArray.Length - 16];
                    Buffer.BlockCopy(fullDataArray, 16, dataArray, 0, fullDataArray.Length - 16);

                    using (var md5 = MD5.Create())
                    {
                        var dataHash = md5.ComputeHash(GetHashData(key, dataArray));
                        // IsValidHash compares only the first 16 bytes of fullDataArray, which is
                        // where Set placed the hash.
                        if (IsValidHash(fullDataArray, dataHash))
                        {
                            return dataArray;
                        }
                    }
                }

                return null;
            }
            
            public static void Set(string key, int value)
            {
                Set(key, BitConverter.GetBytes(value));
            }

            /// <summary>
            /// The key must have been written by the int overload. A shorter stored value, such as
            /// a 1-byte boolean, makes BitConverter.ToInt32 throw instead of returning the default.
            /// </summary>
            public static int GetInt(string key, int defaultValue = 0)
            {
                var byteArray = Get(key);
                return byteArray == null ? defaultValue : BitConverter.ToInt32(byteArray, 0);
            }

            public static void Set(string key, bool value)
            {
                Set(key, BitConverter.GetBytes(value));
            }

            /// <summary>
            /// Booleans are stored as a single byte; any nonzero first byte reads as true.
            /// </summary>
            public static bool GetBoolean(string key, bool defaultValue = false)
            {
                var byteArray = Get(key);
                return byteArray == null ? defaultValue : BitConverter.ToBoolean(byteArray, 0);
            }

            public static void Set(string key, float value)
            {
                Set(key, BitConverter.GetBytes(value));
            }

            public static float GetSingle(string key, float defaultValue = 0.0f)
            {
                var byteArray = Get(key);
                return byteArray == null ? defaultValue : BitConverter.ToSingle(byteArray, 0);
            }

            /// <summary>
            /// Stores DateTime.ToBinary as 8 bytes, which keeps both the ticks and the
            /// DateTimeKind, so GetDateTime restores the same kind.
            /// </summary>
            public static void Set(string key, DateTime value)
            {
                Set(key, BitConverter.GetBytes(value.ToBinary()));
            }

            public static DateTime GetDateTime(string key, DateTime defaultValue = default(DateTime))
            {
                var byteArray = Get(key);
                return byteArray == null ? defaultValue : DateTime.FromBinary(BitConverter.ToInt64(byteArray, 0));
            }

            public static void Set(string key, string value)
            {
                Set(key, Encoding.UTF8.GetBytes(value));
            }

            /// <summary>
            /// Decodes the whole stored value as UTF-8. An empty stored string reads back as "" and
            /// cannot be told apart from the default "".
            /// </summary>
            public static string GetString(string key, string defaultValue = "")
            {
                var byteArray = Get(key);
                return byteArray == null ? defaultValue : Encoding.UTF8.GetString(byteArray);
            }

            /// <summary>
            /// Checks only that the key exists in PlayerPrefs, not that its value passes the hash
            /// check, so HasKey can be true while the getters still return defaults.
            /// </summary>
            public static bool HasKey(string key)
            {
                return PlayerPrefs.HasKey(key);
            }

            public static void DeleteKey(string key)
            {
                PlayerPrefs.DeleteKey(key);
            }
            
            /// <summary>
            /// Returns true only when every byte of hash matches the same position at the start of
            /// dataArray. A dataArray shorter than the hash fails through the bounds check instead
            /// of throwing.
            /// </summary>
            private static bool IsValidHash(byte[] dataArray, byte[] hash)
            {
                for (var i = 0; i < hash.Length; i++)
                {
                    if (i >= dataArray.Length || dataArray[i] != hash[i])
                    {
                        return false;
                    }
                }
                return true;
            }

            private static byte[] Combine(byte[] first, byte[] second)
            {
                var combinedArray = new byte[first.Length + second.Length];
                Buffer.BlockCopy(first, 0, combinedArray, 0, first.Length);
                Buffer.BlockCopy(second, 0, combinedArray, first.Length, second.Length);
                return combinedArray;
            }

            private static void Swap(byte[] array, int i, int j)
            {
                var tempByte = array[i];
                array[i] = array[j];
                array[j] = tempByte;
            }
            
            /// <summary>
            /// Key bytes are reversed before the value is appended, so the hashed input differs
            /// from the key and value laid end to end. Example: key "AB" gives the bytes for "BA"
            /// followed by the value bytes.
            /// </summary>
            private static byte[] GetHashData(string key, byte[] byteValueRepresentation)
            {
                var keyByteArray = Encoding.UTF8.GetBytes(key);
                Array.Reverse(keyByteArray);
                return Combine(keyByteArray, byteValueRepresentation);
            }
        }


        /// <summary>
        /// Daily quest slots, their availability times, progress counters, and the list of quest
        /// ids that may not be offered again.
        /// </summary>
        public static class DailyQuests
        {
            /// <summary>
            /// Per-slot cache of availability times, indexed by slot. Entries are null until read
            /// or written, and the list is padded with nulls up to the requested index.
            /// </summary>
            private static readonly List<DateTime?> _nextDailyQuestsDateTime = new List<DateTime?>();
            
            /// <summary>
            /// Writes the slot's quest id. Any real id (not -1) is also added to the unavailable
            /// list, so it is not offered again later. The add is a read-modify-write of the whole
            /// list, because the property builds a new list on every read.
            /// </summary>
            public static void SetQuestId(int index, int value)
            {
                Storage.Set("DailyQuest" + index + "Id", value);

                if (value != -1)
                {
                    var unavailableNotCurrentQuests = UnavailableNotCurrentQuests;
                    unavailableNotCurrentQuests.Add(value);
                    UnavailableNotCurrentQuests = unavailableNotCurrentQuests;
                }
            }

            /// <summary>
            /// Returns -1 for an empty slot, or when the stored value is missing or invalid.
            /// </summary>
            public static int GetQuestId(int index)
            {
                return Storage.GetInt("DailyQuest" + index + "Id", -1);
            }

            /// <summary>
            /// Unencoded list stored as a count key plus one key per index, for example
            /// "UnavailableQuestIds0", "UnavailableQuestIds1". The getter returns a fresh list on
            /// each read, so changing the returned list has no effect until it is assigned back.
            /// </summary>
            private static List<int> UnavailableNotCurrentQuests
            {
                get
                {
                    #region Deprecated Storage

                    {
                        var count = PlayerPrefs.GetInt("UnavailableQuestIdsCount", 0);
                        var list = new List<int>();

                        for (var i = 0; i < count; i++)
                        {
                            // A missing index key reads as -1 and is skipped, so the list can be
                            // shorter than the stored count.
                            var id = PlayerPrefs.GetInt("UnavailableQuestIds" + i, -1);
                            if (id != -1)
                            {
                                list.Add(id);
                            }
                        }
                        return list;
                    }

                    #endregion
                }
                set
                {
                    #region Deprecated Storage

                    {
                        var count = PlayerPrefs.GetInt("UnavailableQuestIdsCount", 0);
                        // Drops -1 entries and duplicates before writing, so the stored list holds
                        // each real id once.
                        var list = value.Where(id => id != -1).Distinct().ToList();

                        var i = 0;
                        while (i < list.Count)
                        {
                            PlayerPrefs.SetInt("UnavailableQuestIds" + i, list[i++]);
                        }

                        // Deletes index keys left over from a longer earlier list. Example: the
                        // old count is 5 and the new list has 3 ids, so indices 0 to 2 are
                        // rewritten, indices 3 and 4 are deleted, and the count becomes 3.
                        while (i < count)
                        {
                            PlayerPrefs.DeleteKey("UnavailableQuestIds" + i++);
                        }
                        PlayerPrefs.SetInt("UnavailableQuestIdsCount", list.Count);
                    }

                    #endregion
                }
            }

            /// <summary>
            /// The getter returns the stored list plus the ids currently held by each quest slot,
            /// from 0 up to MaxDailyQuestsCount - 1, so ids in use also count as unavailable. The
            /// setter stores the given ids, and any -1 values are dropped on write.
            /// </summary>
            public static IEnumerable<int> UnavailableQuestIds
            {
                get
                {
                    var unavailableNotCurrentQuests = UnavailableNotCurrentQuests;
                    for (var i = 0; i < DailyQuestsManager.MaxDailyQuestsCount; i++)
                    {
                        var id = GetQuestId(i);
                        if (!unavailableNotCurrentQuests.Contains(id))
                        {
                            unavailableNotCurrentQuests.Add(id);
                        }
                    }
                    return unavailableNotCurrentQuests;
                }
                set
                {
                    UnavailableNotCurrentQuests = value.ToList();
                }
            }

            /// <summary>
            /// Returns the cached time for the slot, loading it from Storage on first use. A
            /// missing or invalid value defaults to one hour before the unbiased current time,
            /// which makes the slot available at once.
            /// </summary>
            public static DateTime GetNextDailyQuestDateTime(int index)
            {
                while (index >= _nextDailyQuestsDateTime.Count)
                {
                    _nextDailyQuestsDateTime.Add(null);
                }

                // Once loaded, a value is never read from Storage again during the run; only
                // SetNextDailyQuestDateTime changes it afterwards.
                if (!_nextDailyQuestsDateTime[index].HasValue)
                {
                    _nextDailyQuestsDateTime[index] = Storage.GetDateTime("NextDailyQuest" + index + "AvailabilityDate",
                        UnbiasedTime.Instance.Now().AddHours(-1));
                }
                return _nextDailyQuestsDateTime[index].Value;
            }

            /// <summary>
            /// Pads the cache so the index exists, writes storage first, then updates the cache, so
            /// later getter calls in this run see the new value without reading storage.
            /// </summary>
            public static void SetNextDailyQuestDateTime(int index, DateTime value)
            {
                while (index >= _nextDailyQuestsDateTime.Count)
                {
                    _nextDailyQuestsDateTime.Add(null);
                }
                Storage.Set("NextDailyQuest" + index + "AvailabilityDate", value);
                _nextDailyQuestsDateTime[index] = value;
            }

            public static bool HasUnreviewedQuests
            {
                get { return Storage.GetBoolean("DailyQuestsHasUnreviewedQuests"); }
                set { Storage.Set("DailyQuestsHasUnreviewedQuests", value); }
            }

            /// <summary>
            /// Counters are keyed by quest id rather than by slot, so a counter stays with its
            /// quest if the quest moves to another slot.
            /// </summary>
            public static void SetModelProgressCounter(int questId, int value)
            {
                Storage.Set("DailyQuestProgressCounter" + questId, value);
            }

            public static int GetModelProgressCounter(int questId)
            {
                return Storage.GetInt("DailyQuestProgressCounter" + questId);
            }

            /// <summary>
            /// Deletes the key outright; a later read of this counter then returns 0.
            /// </summary>
            public static void DeleteModelProgressCounter(int questId)
            {
                Storage.DeleteKey("DailyQuestProgressCounter" + questId);
            }
        }

        /// <summary>
        /// Player options stored as plain PlayerPrefs ints. A boolean is true only when the stored
        /// int is exactly 1.
        /// </summary>
        public static class Settings
        {
            public static bool IsBloodTurnedOff
            {
                get { return PlayerPrefs.GetInt("NoBlood", 0) == 1; }
                set { PlayerPrefs.SetInt("NoBlood", value ? 1 : 0); }
            }

            public static bool IsMusicTurnedOff
            {
                get { return PlayerPrefs.GetInt("Mute", 0) == 1; }
                set { PlayerPrefs.SetInt("Mute", value ? 1 : 0); }
            }

            public static bool IsSoundsTurnedOff
            {
                get { return PlayerPrefs.GetInt("IsSoundsTurnedOff", 0) == 1; }
                set { PlayerPrefs.SetInt("IsSoundsTurnedOff", value ? 1 : 0); }
            }

            /// <summary>
            /// Call at startup, because the stored orientation is applied to the Screen only here
            /// or when the property is assigned.
            /// </summary>
            public static void Initialize()
            {
                // For correct data migration (as there was no such settings)
                if (ScreenOrientation == ScreenOrientation.Unknown)
                {
                    ScreenOrientation = ScreenOrientation.AutoRotation;
                }
                ApplyScreenOrientation(ScreenOrientation);
            }

            /// <summary>
            /// AutoRotation turns on all four autorotate flags. A fixed orientation turns on only
            /// its own flag. Example: LandscapeLeft sets only autorotateToLandscapeLeft to true and
            /// the other three to false.
            /// </summary>
            private static void ApplyScreenOrientation(ScreenOrientation screenOrientation)
            {
                var isAutoRotation = screenOrientation == ScreenOrientation.AutoRotation;
                Screen.orientation = screenOrientation;
                Screen.autorotateToLandscapeLeft = isAutoRotation || screenOrientation == ScreenOrientation.LandscapeLeft;
                Screen.autorotateToLandscapeRight = isAutoRotation || screenOrientation == ScreenOrientation.LandscapeRight;
                Screen.autorotateToPortrait = isAutoRotation || screenOrientation == ScreenOrientation.Portrait;
                Screen.autorotateToPortraitUpsideDown = isAutoRotation || screenOrientation == ScreenOrientation.PortraitUpsideDown;
            }

            /// <summary>
            /// Defaults to AutoRotation when nothing is stored. Assigning a value saves it and
            /// applies it to the Screen immediately.
            /// </summary>
            public static ScreenOrientation ScreenOrientation
            {
                get { return (ScreenOrientation)PlayerPrefs.GetInt("ScreenOrientation", (int)ScreenOrientation.AutoRotation); }
                set
                {
                    PlayerPrefs.SetInt("ScreenOrientation", (int)value);
                    ApplyScreenOrientation(value);
                }
            }
        }

        /// <summary>
        /// Tutorial flags kept through the PlayerPrefs boolean extension methods rather than the
        /// hashed Storage.
        /// </summary>
        public static class Tutorial
        {
            public static bool IsFreeLockedChestUsed { get { return PlayerPrefs.GetBoolean("IsFreeLockedChestUsed"); } set { PlayerPrefs.SetBoolean("IsFreeLockedChestUsed", value); } }

            /// <summary>
            /// A free unlock is offered only for a chest of Tutorial rarity, and only until
            /// IsFreeLockedChestUsed is set.
            /// </summary>
            public static bool IsFreeUnlockAvailable(LockedChestRarity rarity)
            {
                return !IsFreeLockedChestUsed && rarity == LockedChestRarity.Tutorial;
            }

            public static bool IsReviveUsed { get { return PlayerPrefs.GetBoolean("IsReviveUsed"); } set { PlayerPrefs.SetBoolean("IsReviveUsed", value); } }

            public static bool IsReviveTutorialComplete { get { return PlayerPrefs.GetBoolean("IsReviveTutorialComplete"); } set { PlayerPrefs.SetBoolean("IsReviveTutorialComplete", value); } }
        }

        /// <summary>
        /// Spell tower level and its upgrade prices. The level is stored encoded, and the prices
        /// come from GameSettings.
        /// </summary>
        public static class Tower
        {
            /// <summary>
            /// Lazily created the first time CurrentLevel is read; its Changed handler then
            /// persists each new level.
            /// </summary>
            private static ObservableSecureInt32 _currentLevel;

            /// <summary>
            /// The level count equals the number of entries in TowerLevelPrices, so valid levels
            /// run from 0 to MaxLevel - 1.
            /// </summary>
            public static int MaxLevel { get { return GameSettings.TowerLevelPrices.Length; } }

            public static ObservableSecureInt32 CurrentLevel
            {
                get
                {
                    if (_currentLevel == null)
                    {
                        _currentLevel = new ObservableSecureInt32(Storage.GetInt("SpellTowerLevel"));
                        _currentLevel.Changed += changedValue => Storage.Set("SpellTowerLevel", changedValue);
                    }
                    return _currentLevel;
                }
            }

            /// <summary>
            /// Out-of-range levels log an error and return 0 instead of throwing. Example: with 4
            /// prices, level 3 returns the last price, while level 4 or -1 logs an error and
            /// returns 0.
            /// </summary>
            public static int LevelPrice(int level)
            {
                if (level >= 0 && level < MaxLevel)
                {
                    return GameSettings.TowerLevelPrices[level];
                }
                Debug.LogError(string.Format("Tower level {0} is unset", level));
                return 0;
            }
        }

        /// <summary>
        /// Currency balances held as lazily created secure ints. Each balance loads from encoded
        /// Storage once and writes back through its Changed handler.
        /// </summary>
        public static class Resources
        {
            private static ObservableSecureInt32 _crowns;
            private static ObservableSecureInt32 _stars;
            private static ObservableSecureInt32 _coins;

            public static ObservableSecureInt32 Crowns
            {
                get
                {
                    if (_crowns == null)
                    {
                        _crowns = new ObservableSecureInt32(Storage.GetInt("Crowns"));
                        _crowns.Changed += changedValue => Storage.Set("Crowns", changedValue);
                    }
                    return _crowns;
                }
            }

            public static ObservableSecureInt32 Stars
            {
                get
                {
                    if (_stars == null)
                    {
                        _stars = new ObservableSecureInt32(Storage.GetInt("Stars"));
                        _stars.Changed += changedValue => Storage.Set("Stars", changedValue);
                    }
                    return _stars;
                }
            }

            public static ObservableSecureInt32 Coins
            {
                get
                {
                    if (_coins == null)
                    {
                        _coins = new ObservableSecureInt32(Storage.GetInt("Coins"));
                        _coins.Changed += changedValue => Storage.Set("Coins", changedValue);
                    }
                    return _coins;
                }
            }

            /// <summary>
            /// Adds value to the matching balance through its Value setter, so the change is
            /// persisted by that balance's Changed handler. A resource type not in the switch
            /// leaves every balance unchanged. A negative value lowers the balance.
            /// </summary>
            public static void Add(ResourceType resourceType, int value)
            {
                switch (resourceType)
                {
                    case ResourceType.Coins:
                        Coins.Value += value;
                        break;
                    case ResourceType.Stars:
                        Stars.Value += value;
                        break;
                    case ResourceType.Crowns:
                        Crowns.Value += value;
                        break;
                }
            }
        }

        /// <summary>
        /// Character (helmet) ownership, the equipped character, and the test-drive character, all
        /// kept in encoded Storage.
        /// </summary>
        public static class Characters
        {
            /// <summary>
            /// Stored under "InTestItem". A value of 0 means no test drive, which matches
            /// IsTestDriveActive only counting values above 0.
            /// </summary>
            public static int TestDriveCharacterId
            {
                get { return Storage.GetInt("InTestItem"); }
                set { Storage.Set("InTestItem", value); }
            }

            public static bool IsTestDriveActive
            {
                get { return Storage.GetInt("InTestItem") > 0; }
            }

            /// <summary>
            /// The getter lists unlocked character ids, leaving out the test-drive character so a
            /// trial is not reported as owned. The setter makes storage match the given list
            /// exactly: listed ids are unlocked and every other configured character is locked.
            /// </summary>
            public static List<string> Collected
            {
                get
                {
                    var helmets = new List<string>();
                    foreach (var controller in GameSettings.CharactersList)
                    {
                        if (!IsUnlocked(controller.Id))
                        {
                            continue;
                        }

                        // The test-drive id is used as an index into
                        // GameController.Instance.CharacterList, and the entry found there is
                        // compared with each configured controller.
                        if (TestDriveCharacterId != 0 &&
                            GameController.Instance.CharacterList[TestDriveCharacterId] == controller)
                        {
                            continue;
                        }

                        helmets.Add(controller.Id);
                    }
                    return helmets;
                }
                set
                {
                    foreach (var controller in GameSettings.CharactersList)
                    {
                        if (value.Contains(controller.Id))
                        {
                            Unlock(controller.Id);
                        }
                        else
                        {
                            Lock(controller.Id);
                        }
                    }
                }
            }

            /// <summary>
            /// Writes only when the character is still locked, so unlocking an owned character
            /// makes no storage write.
            /// </summary>
            public static void Unlock(string characterId)
            {
                if (IsUnlocked(characterId))
                {
                    return;
                }
                Storage.Set("helmet." + characterId, true);
            }

            /// <summary>
            /// Stores false instead of deleting the key; a missing key would also read as locked.
            /// </summary>
            public static void Lock(string characterId)
            {
                if (IsUnlocked(characterId))
                {
                    Storage.Set("helmet." + characterId, false);
                }
            }

            public static bool IsUnlocked(string characterId)
            {
                return Storage.GetBoolean("helmet." + characterId);
            }

            /// <summary>
            /// The equipped id defaults to "", so with nothing equipped only an empty characterId
            /// matches.
            /// </summary>
            public static bool IsInUse(string characterId)
            {
                return string.Equals(Storage.GetString("equipped_helmet"), characterId);
            }

            public static void Use(string characterId)
            {
                Storage.Set("equipped_helmet", characterId);
            }
        }

        /// <summary>
        /// Cloud-sync settings stored as plain PlayerPrefs. Any stored int above 0 counts as
        /// activated.
        /// </summary>
        public static class ProgressSynchronization
        {
            public static bool GameProgressIsSyncActivated
            {
                get { return PlayerPrefs.GetInt("GameProgressIsSyncActivated", 0) > 0; }
                set { PlayerPrefs.SetInt("GameProgressIsSyncActivated", value ? 1 : 0); }
            }

            public static string GameProgressSyncAccountId
            {
                get { return PlayerPrefs.GetString("GameProgressSyncedLocalSocialNetworkAccountId", string.Empty); }
                set { PlayerPrefs.SetString("GameProgressSyncedLocalSocialNetworkAccountId", value); }
            }

            public static string GameProgressSyncAccountName
            {
                get
                {
                    return PlayerPrefs.GetString("GameProgressSyncedLocalSocialNetworkAccountName", string.Empty);
                }
                set
                {
                    PlayerPrefs.SetString("GameProgressSyncedLocalSocialNetworkAccountName", value);
                }
            }
        }

        /// <summary>
        /// Per-pack timing and availability in plain PlayerPrefs, keyed by the pack id plus a
        /// suffix. The Has methods check only whether the key exists, so callers can tell a value
        /// never set apart from a stored default.
        /// </summary>
        public static class PremiumPacks
        {
            /// <summary>
            /// When unset, this reads as the unbiased current time, so a never-scheduled offer is
            /// due at once.
            /// </summary>
            public static DateTime NextTempOfferShowTime
            {
                get { return PlayerPrefs.GetDateTime("NextTempOfferShowTime", UnbiasedTime.Instance.Now()); }
                set { PlayerPrefs.SetDateTime("NextTempOfferShowTime", value); }
            }

            public static DateTime NextTempOfferTestDriveTime
            {
                get { return PlayerPrefs.GetDateTime("NextTempOfferTestDriveTime", UnbiasedTime.Instance.Now()); }
                set { PlayerPrefs.SetDateTime("NextTempOfferTestDriveTime", value); }
            }

            public static bool HasExpirationTime(string id)
            {
                return PlayerPrefs.HasKey(id + "_ExpirationTime");
            }

            /// <summary>
            /// Returns the extension method's default DateTime when nothing is stored; check
            /// HasExpirationTime first to tell that case apart.
            /// </summary>
            public static DateTime GetExpirationTime(string id)
            {
                return PlayerPrefs.GetDateTime(id + "_ExpirationTime");
            }

            public static void SetExpirationTime(string id, DateTime value)
            {
                PlayerPrefs.SetDateTime(id + "_ExpirationTime", value);
            }

            public static bool HasAvailability(string id)
            {
                return PlayerPrefs.HasKey(id + "_IsAvailable");
            }

            /// <summary>
            /// Reads false when the key is missing; HasAvailability tells that apart from a stored
            /// false.
            /// </summary>
            public static bool IsAvailable(string id)
            {
                return PlayerPrefs.GetBoolean(id + "_IsAvailable");
            }

            public static void SetAvailability(string id, bool value)
            {
                PlayerPrefs.SetBoolean(id + "_IsAvailable", value);
            }

            public static bool HasAppearanceTime(string id)
            {
                return PlayerPrefs.HasKey(id + "_AppearanceTime");
            }

            public static DateTime GetAppearanceTime(string id)
            {
                return PlayerPrefs.GetDateTime(id + "_AppearanceTime");
            }

            public static void SetAppearanceTime(string id, DateTime value)
            {
                PlayerPrefs.SetDateTime(id + "_AppearanceTime", value);
            }

            public static string CurrentPackId
            {
                get { return PlayerPrefs.GetString("CurrentPackId", string.Empty); }
                set { PlayerPrefs.SetString("CurrentPackId", value); }
            }
        }

        /// <summary>
        /// Locked chest slots (rarity, state, unlock time) and per-rarity spawn times and counts,
        /// in plain PlayerPrefs. The rarity name, as produced by enum-to-string, is part of the
        /// key.
        /// </summary>
        public static class LockedChests
        {
            /// <summary>
            /// A slot with no stored rarity reads as the enum value 0.
            /// </summary>
            public static LockedChestRarity GetLockedChestRarityBySlotIndex(int slotIndex)
            {
                return (LockedChestRarity) PlayerPrefs.GetInt(string.Format("Slot{0}ChestRarity", slotIndex));
            }

            public static void SetLockedChestRarityBySlotIndex(int slotIndex, LockedChestRarity rarity)
            {
                PlayerPrefs.SetInt(string.Format("Slot{0}ChestRarity", slotIndex), (int) rarity);
            }

            /// <summary>
            /// Cache of per-slot state observables, indexed by slot and filled in order on demand.
            /// </summary>
            private static readonly List<Observable<ChestSlot.SlotState>> _slotStates =
                new List<Observable<ChestSlot.SlotState>>();
            /// <summary>
            /// Creates the observables for any slots missing up to slotIndex, so the first call
            /// with index 2 builds slots 0, 1 and 2. Each loads its stored state, defaulting to
            /// Vacant, and writes changes back to its own key.
            /// </summary>
            public static Observable<ChestSlot.SlotState> GetChestSlotState(int slotIndex)
            {
                for (var i = _slotStates.Count; i <= slotIndex; i++)
                {
                    // The loop variable is copied because a C# for-loop variable is shared by
                    // every closure. Without the copy, every handler would write to the key of the
                    // index after the last slot.
                    var stateIndex = i;
                    var slotState = new Observable<ChestSlot.SlotState>((ChestSlot.SlotState)PlayerPrefs.GetInt(string.Format("Slot{0}State", i), (int)ChestSlot.SlotState.Vacant));
                    slotState.Changed += value => PlayerPrefs.SetInt(string.Format("Slot{0}State", stateIndex), (int)value);
                    _slotStates.Add(slotState);
                }
                return _slotStates[slotIndex];
            }

            public static DateTime GetUnlockDateTime(int slotIndex)
            {
                // Returns default(DateTime) for a slot that has never had an unlock time set.
                return PlayerPrefs.GetDateTime(string.Format("Slot{0}UnlockTime", slotIndex), default(DateTime));
            }

            public static void SetUnlockDateTime(int slotIndex, DateTime dateTime)
            {
                PlayerPrefs.SetDateTime(string.Format("Slot{0}UnlockTime", slotIndex), dateTime);
            }

            /// <summary>
            /// For any rarity other than Tutorial, the first call stores the current time, so the
            /// spawn interval starts counting from that first call. For Tutorial with no key,
            /// nothing is stored and the result is now minus timeOffset seconds. Example: a
            /// timeOffset of 3600 gives one hour ago.
            /// </summary>
            public static DateTime GetPreviousSpawnDateTime(LockedChestRarity rarity, float timeOffset)
            {
                if (rarity != LockedChestRarity.Tutorial && !PlayerPrefs.HasKey(rarity + "ChestSpawnDate"))
                {
                    SetPreviousSpawnDateTime(rarity, UnbiasedTime.Instance.Now());
                }
                return PlayerPrefs.GetDateTime(rarity + "ChestSpawnDate", UnbiasedTime.Instance.Now().AddSeconds(-timeOffset));
            }

            public static void SetPreviousSpawnDateTime(LockedChestRarity rarity, DateTime dateTime)
            {
                PlayerPrefs.SetDateTime(rarity + "ChestSpawnDate", dateTime);
            }

            /// <summary>
            /// Returns 0 for a rarity that has never been counted.
            /// </summary>
            public static int GetGatheredLockedChestsCountByRarity(LockedChestRarity rarity)
            {
                return PlayerPrefs.GetInt("Gathered" + rarity + "ChestsCount");
            }

            public static void SetGatheredLockedChestsCountByRarity(LockedChestRarity rarity, int value)
            {
                PlayerPrefs.SetInt("Gathered" + rarity + "ChestsCount", value);
            }
        }

        /// <summary>
        /// One-time conversion from plain PlayerPrefs values to the hashed Storage format, under
        /// the same keys.
        /// </summary>
        public static class CryptographicMigration
        {
            /// <summary>
            /// Storage.Get calls this before every read, so after the first run it costs one
            /// PlayerPrefs int lookup.
            /// </summary>
            public static void Start()
            {
                if (PlayerPrefs.GetInt("IsCMigrationComplete", 0) == 1)
                {
                    return;
                }
                // The flag is set before any converted value is written. The setters and getters
                // below call Storage.Get, which calls Start again, and those nested calls must
                // return at once.
                PlayerPrefs.SetInt("IsCMigrationComplete", 1);

                // Each line reads the old plain value first and then writes it back encoded under
                // the same key, replacing it. Running this twice would read encoded text as old
                // data, which the flag prevents.
                IsTowerGiftChestOpened = PlayerPrefs.GetInt("GiftTowerChest", 0) == 1;
                var storedDateString = PlayerPrefs.GetString("NextGiftTime", "0");
                // The old time was a decimal string of DateTime.ToBinary. "0" or an empty string
                // becomes one hour ago, the same default NextGiftTime uses.
                NextGiftTime.Value = storedDateString == "0" || string.IsNullOrEmpty(storedDateString)
                    ? UnbiasedTime.Instance.Now().AddHours(-1)
                    : DateTime.FromBinary(Convert.ToInt64(storedDateString));

                Highscore = PlayerPrefs.GetInt("BestScore", 0);
                for (var i = 0; i < DailyQuestsManager.MaxDailyQuestsCount; i++)
                {
                    var id = PlayerPrefs.GetInt(string.Format("DailyQuest{0}Id", i), -1);
                    // SetQuestId also adds any real id to the unavailable list, so quests that
                    // were active before conversion are not offered again.
                    DailyQuests.SetQuestId(i, id);

                    storedDateString = PlayerPrefs.GetString(string.Format("NextDailyQuest{0}AvailabilityDate", i), "0");
                    DailyQuests.SetNextDailyQuestDateTime(i, storedDateString == "0" || string.IsNullOrEmpty(storedDateString)
                        ? UnbiasedTime.Instance.Now().AddHours(-1)
                        : DateTime.FromBinary(Convert.ToInt64(storedDateString)));

                    // Only filled slots carry a progress counter worth converting; -1 marks an
                    // empty slot.
                    if (id != -1)
                    {
                        DailyQuests.SetModelProgressCounter(id, PlayerPrefs.GetInt("DailyQuestProgressCounter" + id));
                    }
                }
                DailyQuests.HasUnreviewedQuests = PlayerPrefs.GetInt("DailyQuestsHasUnreviewedQuests", 0) > 0;

                Characters.TestDriveCharacterId = PlayerPrefs.GetInt("InTestItem", 0);
            }
        }

        public static class TowerMigration
        {
            /// <summary>
            /// Sums 2000 times each level from 1 up to the old level, with the level capped at 5.
            /// Example: level 3 gives 2000 + 4000 + 6000 = 12000, and level 5 or above gives 30000.
            /// Level 0 or below gives 0.
            /// </summary>
            public static int GetOldTowerCost(int oldTowerLevel)
            {
                oldTowerLevel = Mathf.Min(oldTowerLevel, 5);
                var towerCost = 0;

                for (var i = 1; i <= oldTowerLevel; i++)
                {
                    towerCost += 2000 * i;
                }
                return towerCost;
            }

            /// <summary>
            /// Refunds the coin cost of an old tower level. It runs only while the old "TowerLevel"
            /// key exists.
            /// </summary>
            public static void Start()
            {
                if (!PlayerPrefs.HasKey("TowerLevel"))
                {
                    return;
                }

                var costInCoins = GetOldTowerCost(PlayerPrefs.GetInt("TowerLevel", 0));
                // The refund goes to the persisted balance, the controller's coin field and the
                // store inventory, so all three agree after the refund.
                Resources.Coins.Value += costInCoins;
                GameController.Coins = Resources.Coins.Value;
                // The store's balance is the coins the next start reads back (InAppManager).
                Soomla.Store.StoreInventory.GiveItem("coins", costInCoins);
                // Deleting the old key before the notice appears makes the refund happen only
                // once, even if this method is called again.
                PlayerPrefs.DeleteKey("TowerLevel");

                GameController.Instance.UIController.TowerMigrationNotifier.Display(costInCoins);
            }
        }
    }
}
