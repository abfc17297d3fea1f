// Stand-in for the Facebook SDK: a local profile (FACEBOOK_ID, FACEBOOK_NAME) and its friends (FACEBOOK_FRIENDS="id:name,id:name") who log in when asked.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn { get; private set; }

        public static void Init(InitDelegate onInitComplete)
        {
            // Init here completes at once and never fails, where the SDK sets up asynchronously
            // before calling back.
            IsInitialized = true;
            Debug.Log("Facebook: initialized");
            if (onInitComplete != null) onInitComplete();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            // No login dialog opens here and permissions are ignored: login succeeds at once
            // whenever Init has run.
            IsLoggedIn = IsInitialized;
            Debug.Log(IsLoggedIn ? "Facebook: logged in as " + Name + " (" + Id + ")" : "Facebook: login before Init");
            callback(new Result(IsLoggedIn ? null : "Facebook is not initialized", null, null));
        }

        /// <summary>
        /// Answers the Graph paths "me", "me/friends" (a "data" list) and "ID/picture" (a blank
        /// texture); fields are always id and name.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            // Graph queries are answered locally without any request, and the fields a query names
            // are ignored.
            var path = query.Split('?')[0].Trim('/');
            if (!IsLoggedIn)
                callback(new Result("Not logged in", null, null));
            else if (path == "me")
                callback(new Result(null, Profile(Id, Name), null));
            else if (path == "me/friends")
                callback(new Result(null, new Dictionary<string, object> { { "data", Friends().Cast<object>().ToList() } }, null));
            else if (path.EndsWith("/picture"))
                callback(new Result(null, null, new Texture2D(128, 128)));
            else
                callback(new Result("Unknown query " + query, null, null));
        }

        private static string Id
        {
            get { return Setting("FACEBOOK_ID", "100000000000001"); }
        }

        private static string Name
        {
            get { return Setting("FACEBOOK_NAME", "Player"); }
        }

        private static IEnumerable<Dictionary<string, object>> Friends()
        {
            return Setting("FACEBOOK_FRIENDS", string.Empty)
                .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(friend => friend.Split(new[] { ':' }, 2))
                .Select(parts => Profile(parts[0].Trim(), parts.Length > 1 ? parts[1].Trim() : parts[0].Trim()));
        }

        private static Dictionary<string, object> Profile(string id, string name)
        {
            return new Dictionary<string, object> { { "id", id }, { "name", name } };
        }

        private static string Setting(string name, string defaultValue)
        {
            var value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }

        private class Result : ILoginResult, IGraphResult
        {
            public Result(string error, IDictionary<string, object> resultDictionary, Texture2D texture)
            {
                Error = error;
                ResultDictionary = resultDictionary;
                Texture = texture;
            }

            public string Error { get; private set; }
            public IDictionary<string, object> ResultDictionary { get; private set; }
            public Texture2D Texture { get; private set; }
        }
    }
}
