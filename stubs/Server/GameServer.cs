// Stand-in for the game's server: the Client asset's routes over HTTP on 127.0.0.1, highscores and progress bytes kept per player id in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace Server
{
    /// <summary>
    /// Routes are the Client asset's processor + action; bodies are the JSON LitJson writes and
    /// reads for the ServerSharedCode models (byte[] as an array of numbers).
    /// </summary>
    public class GameServer
    {
        public const string GetHighscoresRoute = "/highscores/get";
        public const string SetHighscoreRoute = "/highscores/set";
        public const string GetGameProgressRoute = "/progress/get";
        public const string SetGameProgressRoute = "/progress/set";

        private readonly Dictionary<string, int> _highscores = new Dictionary<string, int>();
        private readonly Dictionary<string, byte[]> _gameProgresses = new Dictionary<string, byte[]>();
        private HttpListener _listener;
        private Thread _thread;

        public void Start(int port)
        {
            _listener = new HttpListener();
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
            _thread = new Thread(Listen) { IsBackground = true };
            _thread.Start();
        }

        public void Stop()
        {
            _listener.Close();
            _thread.Join();
        }

        private void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                Answer(context);
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var statusCode = 200;
            string responseText;
            try
            {
                string requestText;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    requestText = reader.ReadToEnd();
                }
                var request = JsonNode.Parse(requestText);
                switch (context.Request.Url.AbsolutePath)
                {
                    case GetHighscoresRoute:
                        responseText = GetFacebookFriendsHighscores(request).ToJsonString();
                        break;
                    case SetHighscoreRoute:
                        responseText = new JsonObject { ["SetValue"] = SetHighscore((string) request["FacebookId"], (int) request["Highscore"]) }.ToJsonString();
                        break;
                    case GetGameProgressRoute:
                        responseText = new JsonObject { ["GameProgress"] = GetGameProgress((string) request["FacebookId"]) }.ToJsonString();
                        break;
                    case SetGameProgressRoute:
                        responseText = new JsonObject { ["IsSucceeded"] = SetGameProgress(request) }.ToJsonString();
                        break;
                    default:
                        statusCode = 404;
                        responseText = "Not found";
                        break;
                }
            }
            catch (Exception exception)
            {
                statusCode = 500;
                responseText = exception.Message;
            }

            var bytes = Encoding.UTF8.GetBytes(responseText);
            context.Response.StatusCode = statusCode;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private int SetHighscore(string facebookId, int highscore)
        {
            int storedHighscore;
            if (!_highscores.TryGetValue(facebookId, out storedHighscore) || highscore > storedHighscore)
            {
                _highscores[facebookId] = highscore;
            }
            return _highscores[facebookId];
        }

        private JsonObject GetFacebookFriendsHighscores(JsonNode request)
        {
            var facebookId = (string) request["FacebookId"];
            var playerHighscore = SetHighscore(facebookId, (int) request["Highscore"]);
            var friendsIds = request["FriendsIds"] as JsonArray ?? new JsonArray();

            var friendsHighscores = friendsIds.Select(id => (string) id)
                                              .Distinct()
                                              .Where(id => id != facebookId && _highscores.ContainsKey(id))
                                              .OrderByDescending(id => _highscores[id])
                                              .ToList();

            return new JsonObject
            {
                ["FriendsHighscores"] = new JsonArray(friendsHighscores.Select(id => (JsonNode) new JsonObject
                {
                    ["FacebookId"] = id,
                    ["Highscore"] = _highscores[id]
                }).ToArray()),
                ["PlayerHighscore"] = playerHighscore,
                ["PlayerPosition"] = friendsHighscores.Count(id => _highscores[id] > playerHighscore) + 1
            };
        }

        private JsonArray GetGameProgress(string facebookId)
        {
            byte[] gameProgress;
            _gameProgresses.TryGetValue(facebookId, out gameProgress);
            return gameProgress == null ? null : new JsonArray(gameProgress.Select(b => (JsonNode) b).ToArray());
        }

        private bool SetGameProgress(JsonNode request)
        {
            var gameProgress = request["GameProgress"] as JsonArray;
            _gameProgresses[(string) request["FacebookId"]] = gameProgress?.Select(b => (byte) b).ToArray();
            return true;
        }
    }
}
