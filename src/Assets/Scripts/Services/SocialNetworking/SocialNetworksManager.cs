/*
 * Logs the player in to Facebook or the platform social service (Game Center or Google Play Games)
 * and starts game-progress synchronization after a platform login. Callers that arrive while a
 * login is pending are queued per network in _authenticationCallbacks; when the login answers,
 * every queued callback gets the result and the queue is cleared. Awake must run first: it creates
 * a queue for each network, restores a remembered Facebook session, builds the
 * ProgressSavingManager and may start a Play Games login one frame later. OnDestroy disposes that
 * manager and unsubscribes from FacebookManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Assets.Scripts.Extentions;
using Assets.Scripts.Services.Facebook;
using Assets.Scripts.Services.ProgressSavingSystem;

using GooglePlayGames;
using GooglePlayGames.BasicApi;

using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Assets.Scripts.Services.SocialNetworking
{
    public class SocialNetworksManager : MonoSingleton<SocialNetworksManager>
    {
#pragma warning disable 649
        /// <summary>
        /// Passed unchanged to the ProgressSavingManager constructed in Awake.
        /// </summary>
        [SerializeField]
        private float _synchronizationTimeout;
#pragma warning restore 649

        private ProgressSavingManager _progressSavingManager;
        /// <summary>
        /// Guards the one-time Play Games setup in Authenticate so InitializeInstance and Activate
        /// run only on the first platform login attempt.
        /// </summary>
        private bool _isPlayGamesPlatformInitialized;

        /// <summary>
        /// Pending login callbacks per network; Awake adds an empty list for each enum value, so
        /// Authenticate and the login handlers can index it without checking for the key.
        /// </summary>
        private readonly Dictionary<SocialNetworkType, List<Action<bool>>> _authenticationCallbacks =
            new Dictionary<SocialNetworkType, List<Action<bool>>>();


        public ProgressSavingManager ProgressSavingManager
        {
            get { return _progressSavingManager; }
        }

        /// <summary>
        /// Handles the Facebook login result: it unsubscribes itself first, stores the state in
        /// GameSettings (which Awake reads to decide whether to log in again), then answers and
        /// clears every queued Facebook callback.
        /// </summary>
        private void OnLoggedInToFacebook(bool isLoggedIn)
        {
            FacebookManager.LoggedIn -= OnLoggedInToFacebook;
            GameSettings.Instance.IsConnectedToFacebook = isLoggedIn;

            foreach (var callback in _authenticationCallbacks[SocialNetworkType.Facebook])
                callback.SafeInvoke(isLoggedIn);

            _authenticationCallbacks[SocialNetworkType.Facebook].Clear();
        }

        /// <summary>
        /// Game Center and Google Play Games share one check because both go through
        /// Social.localUser; any other value logs an error and counts as not authenticated.
        /// </summary>
        public static bool IsAuthenticated(SocialNetworkType socialNetworkType)
        {
            switch (socialNetworkType)
            {
                case SocialNetworkType.Facebook:
                    return FacebookManager.IsLoggedIn;
                case SocialNetworkType.GameCenter:
                case SocialNetworkType.GooglePlayGames:
                    return Social.localUser != null && Social.localUser.authenticated;
                default:
                    Debug.LogError("Unsupported SocialNetwork: " + socialNetworkType);
                    return false;
            }
        }

        public void Authenticate(SocialNetworkType socialNetworkType,
                                 Action<bool> callback = null)
        {
            switch (socialNetworkType)
            {
                case SocialNetworkType.Facebook:
                    // The callback is queued before the login check so that the already-logged-in
                    // path below answers it through the same handler as a fresh login.
                    _authenticationCallbacks[socialNetworkType].Add(callback);

                    if (FacebookManager.IsLoggedIn)
                        OnLoggedInToFacebook(true);
                    else
                    {
                        FacebookManager.LoggedIn += OnLoggedInToFacebook;
                        FacebookManager.Login();
                    }
                    break;
                case SocialNetworkType.GameCenter:
                case SocialNetworkType.GooglePlayGames:
                    if (!_isPlayGamesPlatformInitialized)
                    {
                        PlayGamesPlatform.InitializeInstance(PlayGamesClientConfiguration.DefaultConfiguration);
                        PlayGamesPlatform.Activate();

                        _isPlayGamesPlatformInitialized = true;
                    }

                    // With no local user there is nothing to log in, so the caller gets false at
                    // once and nothing is queued.
                    if (Social.localUser == null)
                    {
                        Debug.Log("Local user is null");
                        callback.SafeInvoke(false);
                    }
                    else if (!Social.localUser.authenticated)
                    {
                        Debug.Log("Trying to authenticate");
                        _authenticationCallbacks[socialNetworkType].Add(callback);

                        // A count of 1 means this is the first waiting caller, so no login is
                        // running yet; later callers only join the queue. Example: caller A is
                        // queued (count 1) and starts the login, caller B is queued (count 2) and
                        // starts nothing, and a true result then reaches both A and B before the
                        // list is cleared.
                        if (_authenticationCallbacks[socialNetworkType].Count == 1)
                        {
                            Social.localUser.Authenticate(isAuthenticated =>
                                                            {
                                                                if (isAuthenticated)
                                                                {
                                                                    // On success, auto-authentication is switched on and
                                                                    // a first sync is started only if sync was not
                                                                    // active yet; the sync flag is set before the queued
                                                                    // callbacks run, so they see it as active.
                                                                    GameSettings.IsLocalSocialAutoAuthenticationRequired = true;

                                                                    if (!GameData.ProgressSynchronization.GameProgressIsSyncActivated)
                                                                        _progressSavingManager.TryToSyncProgress(false, false);

                                                                    GameData.ProgressSynchronization.GameProgressIsSyncActivated = true;
                                                                }

                                                                foreach (var cb in _authenticationCallbacks[socialNetworkType])
                                                                    cb.SafeInvoke(isAuthenticated);

                                                                _authenticationCallbacks[socialNetworkType].Clear();
                                                            });
                        }
                    }
                    else
                        callback.SafeInvoke(true);

                    break;
                default:
                    Debug.LogError("Unsupported SocialNetwork: " + socialNetworkType);
                    break;
            }
        }

        protected override void Awake()
        {
            base.Awake();

            // Enum.GetValues lists a value once per name, so Distinct keeps aliased names from
            // adding the same key twice, which would make Dictionary.Add throw.
            foreach (var socialNetworkType in ((SocialNetworkType[]) Enum.GetValues(typeof(SocialNetworkType))).Distinct())
                _authenticationCallbacks.Add(socialNetworkType, new List<Action<bool>>());

            FacebookManager.Initialize();

            // A Facebook connection remembered in GameSettings is restored at startup, with no
            // callback.
            if (GameSettings.Instance.IsConnectedToFacebook)
                Authenticate(SocialNetworkType.Facebook);

            _progressSavingManager = new ProgressSavingManager(_synchronizationTimeout);

            // On the first session (zero sessions counted) or while sync is active, a Play Games
            // login starts one frame later; success runs a sync and failure turns sync off.
            // Otherwise a login is started only if an earlier success switched on
            // auto-authentication. The saving manager is created above so these callbacks can use
            // it.
            if (GameSettings.GameSessionsAmount.Value == 0 || GameData.ProgressSynchronization.GameProgressIsSyncActivated)
            {
                CoroutinesHolder.Instance.AfterFrames(1, () => Authenticate(SocialNetworkType.GooglePlayGames, result =>
                                                                                                                {
                                                                                                                    if (result)
                                                                                                                        _progressSavingManager.TryToSyncProgress(false, false);
                                                                                                                    else
                                                                                                                        GameData.ProgressSynchronization.GameProgressIsSyncActivated = false;
                                                                                                                }));
            }
            else if (GameSettings.IsLocalSocialAutoAuthenticationRequired)
                CoroutinesHolder.Instance.AfterFrames(1, () => Authenticate(SocialNetworkType.GooglePlayGames));
        }

        /// <summary>
        /// Unsubscribing here also covers a Facebook login that is still pending when this manager
        /// is destroyed.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            _progressSavingManager.Dispose();
            FacebookManager.LoggedIn -= OnLoggedInToFacebook;
        }
    }
}
