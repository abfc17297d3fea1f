// Stand-in for Unity's Social API: a local player (PLAYER_ID, PLAYER_NAME) who signs in when asked; scores are kept in ReportedScores.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        public static readonly List<KeyValuePair<string, long>> ReportedScores = new List<KeyValuePair<string, long>>();

        private static readonly LocalUser _localUser = new LocalUser();

        public static ILocalUser localUser
        {
            get { return _localUser; }
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            var success = _localUser.authenticated;
            if (success)
            {
                ReportedScores.Add(new KeyValuePair<string, long>(board, score));
                Debug.Log("Social: score " + score + " reported to " + board + " for " + _localUser.id);
            }
            callback(success);
        }

        public static void ShowLeaderboardUI()
        {
            Debug.Log("Social: leaderboard UI shown");
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string id { get; }
        string userName { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    internal class LocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }

        public string id
        {
            get { return authenticated ? Setting("PLAYER_ID", "local-player") : string.Empty; }
        }

        public string userName
        {
            get { return authenticated ? Setting("PLAYER_NAME", "Player") : string.Empty; }
        }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            Debug.Log("Social: signed in as " + userName + " (" + id + ")");
            callback(true);
        }

        private static string Setting(string name, string defaultValue)
        {
            var value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }
    }
}
