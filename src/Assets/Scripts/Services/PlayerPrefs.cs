/*
 * Every call passes straight through to UnityEngine.PlayerPrefs, turning booleans into the ints
 * and dates into the strings it stores. Nothing is cached, so a read sees any earlier write under
 * the same key, made here or directly through Unity.
 */
using System;

namespace Assets.Scripts.Services
{
    /// <summary>
    /// UnityEngine.PlayerPrefs under the same keys, plus booleans (stored as 1 or 0) and dates
    /// (stored as ToBinary numbers written as text, the format older saves used).
    /// </summary>
    public static class PlayerPrefs
    {
        public static bool HasKey(string key)
        {
            return UnityEngine.PlayerPrefs.HasKey(key);
        }

        public static void DeleteKey(string key)
        {
            UnityEngine.PlayerPrefs.DeleteKey(key);
        }

        public static int GetInt(string key)
        {
            // A missing key reads as 0.
            return UnityEngine.PlayerPrefs.GetInt(key);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return UnityEngine.PlayerPrefs.GetInt(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            UnityEngine.PlayerPrefs.SetInt(key, value);
        }

        public static string GetString(string key, string defaultValue)
        {
            return UnityEngine.PlayerPrefs.GetString(key, defaultValue);
        }

        public static void SetString(string key, string value)
        {
            UnityEngine.PlayerPrefs.SetString(key, value);
        }

        public static bool GetBoolean(string key, bool defaultValue = false)
        {
            // Any stored number other than 1 reads as false, 2 included; a missing key returns
            // defaultValue.
            return UnityEngine.PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
        }

        public static void SetBoolean(string key, bool value)
        {
            UnityEngine.PlayerPrefs.SetInt(key, value ? 1 : 0);
        }

        public static DateTime GetDateTime(string key, DateTime defaultValue = default(DateTime))
        {
            var value = UnityEngine.PlayerPrefs.GetString(key, string.Empty);
            // A missing or empty entry returns defaultValue, and text that isn't a number makes
            // Convert.ToInt64 throw. ToBinary keeps the DateTime's Kind, and a Local value read
            // back is converted to the current time zone.
            return string.IsNullOrEmpty(value) ? defaultValue : DateTime.FromBinary(Convert.ToInt64(value));
        }

        public static void SetDateTime(string key, DateTime value)
        {
            UnityEngine.PlayerPrefs.SetString(key, value.ToBinary().ToString());
        }
    }
}
