/*
 * Sends JSON requests for highscores and saved game progress to a game server and hands back the
 * parsed replies. Each public method fills a request model, builds the route from inspector-set
 * strings, and starts RunRequest as a coroutine on the shared CoroutinesHolder instance.
 * RunRequest serializes the model with LitJson, posts it as UTF-8 JSON and passes the raw reply
 * text, or null on a network error, to a lambda. That lambda turns null into a null model and
 * otherwise deserializes the matching response type, then raises an event for highscores or calls
 * the caller's callback for progress.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using ServerSharedCode.Highscores;
using ServerSharedCode.ProgressSaving;

using Assets.Scripts.Extentions;
using Assets.Scripts.Services.ProgressSavingSystem;
using LitJson;
using UnityEngine;

namespace Assets.Scripts.Services.ServerAPI
{
    public class Client : SingletonResourcesAsset<Client>
    {
        #region Inspector

        /// <summary>
        /// Base address put in front of every route in RunRequest by plain string concatenation, so
        /// any separator between it and the route strings must already be part of the configured
        /// values.
        /// </summary>
        [SerializeField]
        private string _serverAdress;

        /// <summary>
        /// Route prefix for highscore requests; RequestHighscores and SetHighscore append
        /// _getHighscores or _setHighscore to it, giving a final URL of _serverAdress + this prefix
        /// + the action string.
        /// </summary>
        [Space]
        [SerializeField]
        private string _highscoresRequestProcessor;
        [SerializeField]
        private string _getHighscores;
        [SerializeField]
        private string _setHighscore;

        /// <summary>
        /// Route prefix for progress requests, joined with _getGameProgress or _setGameProgress in
        /// the same way as the highscore routes.
        /// </summary>
        [Space]
        [SerializeField]
        private string _progressSavingRequestProcessor;
        [SerializeField]
        private string _getGameProgress;
        [SerializeField]
        private string _setGameProgress;

        #endregion
        #region Events

        /// <summary>
        /// Raised once per RequestHighscores call when its request finishes, with a null model if
        /// the request failed, so subscribers must handle null.
        /// </summary>
        public event System.Action<GetFacebookFriendsHighscoresResponseModel> ReceivedHighscores;
        /// <summary>
        /// Raised once per SetHighscore call after the request finishes, again with null when the
        /// request reported an error.
        /// </summary>
        public event System.Action<SetHighscoreResponseModel> ReceivedSetHighscoreResponse;

        #endregion
        #region Public methods

        /// <summary>
        /// Sends the player's id, score and friend ids; the result does not come back as a return
        /// value but later through ReceivedHighscores.
        /// </summary>
        public void RequestHighscores(string facebookId,
                                      int highscore,
                                      List<string> friendsIds)
        {
            var requestModel = new GetFacebookFriendsHighscoresRequestModel
            {
                FacebookId = facebookId,
                Highscore = highscore,
                FriendsIds = friendsIds
            };

            // The coroutine runs on CoroutinesHolder, so the reply is handled on a later frame
            // once the WWW request completes, not inside this call.
            MonoSingleton<CoroutinesHolder>.Instance.StartCoroutine(RunRequest(_highscoresRequestProcessor + _getHighscores,
                                                                                requestModel,
                                                                                serverResponse =>
                                                                                {
                                                                                    ReceivedHighscores.SafeInvoke(
                                                                                        serverResponse == null
                                                                                            ? null
                                                                                            : JsonMapper.ToObject<
                                                                                                    GetFacebookFriendsHighscoresResponseModel>(
                                                                                                    serverResponse));
                                                                                }));
        }

        public void SetHighscore(string facebookId,
                                 int highscore)
        {
            var requestModel = new SetHighscoreRequestModel
            {
                FacebookId = facebookId,
                Highscore = highscore
            };

            MonoSingleton<CoroutinesHolder>.Instance.StartCoroutine(RunRequest(_highscoresRequestProcessor + _setHighscore,
                                                                                requestModel,
                                                                                serverResponse =>
                                                                                {
                                                                                    ReceivedSetHighscoreResponse.SafeInvoke(
                                                                                        serverResponse == null
                                                                                            ? null
                                                                                            : JsonMapper.ToObject<
                                                                                                    SetHighscoreResponseModel>(
                                                                                                    serverResponse));
                                                                                }));
        }

        /// <summary>
        /// Unlike the highscore methods, the progress methods report through the callback supplied
        /// by the caller instead of an event; the callback gets null if the request failed.
        /// </summary>
        public void LoadGameProgress(string facebookId,
                                     System.Action<GetGameProgressResponseModel> callback)
        {
            var requestModel = new GetGameProgressRequestModel
            {
                FacebookId = facebookId
            };

            MonoSingleton<CoroutinesHolder>.Instance.StartCoroutine(RunRequest(_progressSavingRequestProcessor + _getGameProgress,
                                                                                requestModel,
                                                                                serverResponse =>
                                                                                {
                                                                                    callback.SafeInvoke(
                                                                                        serverResponse == null
                                                                                            ? null
                                                                                            : JsonMapper.ToObject<
                                                                                                    GetGameProgressResponseModel>(
                                                                                                    serverResponse));
                                                                                }));
        }

        public void SaveGameProgress(string facebookId,
                                     GameProgress gameProgress,
                                     System.Action<SetGameProgressResponseModel> callback)
        {
            // GameProgress is converted to a byte array before JSON serialization, so the request
            // body carries those bytes rather than the object's fields.
            var requestModel = new SetGameProgressRequestModel
            {
                FacebookId = facebookId,
                GameProgress = gameProgress.ToByteArray()
            };

            MonoSingleton<CoroutinesHolder>.Instance.StartCoroutine(RunRequest(_progressSavingRequestProcessor + _setGameProgress,
                                                                                requestModel,
                                                                                serverResponse =>
                                                                                {
                                                                                    callback.SafeInvoke(
                                                                                        serverResponse == null
                                                                                            ? null
                                                                                            : JsonMapper.ToObject<
                                                                                                    SetGameProgressResponseModel
                                                                                                >(serverResponse));
                                                                                }));
        }

        #endregion
        #region Private methods

        /// <summary>
        /// Coroutine shared by all four requests: it turns the model into JSON, posts it, waits for
        /// the reply and reports either the response body or null to onResponse once.
        /// </summary>
        private IEnumerator RunRequest(string route,
                                       object requestModel,
                                       System.Action<string> onResponse)
        {
            var encoding = new UTF8Encoding();
            var url = _serverAdress + route;
            // LitJson serializes the request model to a JSON string, which is then encoded as
            // UTF-8 bytes for the request body.
            var rawData = encoding.GetBytes(JsonMapper.ToJson(requestModel));

            // Giving WWW a body makes it send a POST; the header tells the server the body is
            // JSON.
            var www = new WWW(url, rawData, new Dictionary<string, string> {{"Content-Type", "application/json"}});

            // Yielding the WWW suspends the coroutine until the request finishes or fails.
            yield return www;

            // A null error means success, and the body text is passed on unparsed; deserializing
            // into a model happens in the caller's lambda.
            if (www.error == null)
                onResponse.SafeInvoke(www.text);
            else
            {
                Debug.Log("WWW Error: " + www.error);
                // Failures are reported as null so callers can tell them apart from a parsed
                // response.
                onResponse.SafeInvoke(null);
            }
        }

        #endregion
    }
}
