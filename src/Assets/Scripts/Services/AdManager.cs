/*
 * Wraps the Fyber ad SDK: it starts the SDK, keeps the latest rewarded video and interstitial
 * reported through FyberCallback events, and plays them on request. A rewarded ad goes from
 * ShowRewardedAd to the SDK and back into OnAdFinished. On success, that method counts the view
 * and raises the static AdFinished event with the tag passed to ShowRewardedAd, then drops the ad
 * and asks for a new one. Interstitials are held back by a countdown of ShowInterstitial calls,
 * which restarts at 10 after an interstitial closes or a "gold" reward completes. Rewarded ads are
 * also refreshed at the end of game rounds, and the SDK callbacks are attached only between
 * OnEnable and OnDisable.
 */
using Assets.Scripts.Extentions;
using FyberPlugin;
using System;
using UnityEngine;


namespace Assets.Scripts.Services
{
    public class AdManager : MonoSingleton<AdManager>
    {
        /// <summary>
        /// Latest rewarded video the SDK reported as available; null when none is loaded.
        /// </summary>
        private Ad _rewardedVideoAd;
        private Ad _interstitialAd;
        /// <summary>
        /// Tag of the rewarded ad being shown; ShowRewardedAd sets it, and OnAdFinished reads and
        /// clears it.
        /// </summary>
        private string _adTag;
        /// <summary>
        /// Local time the held rewarded ad arrived; GameControllerOnRoundFinished uses it to drop
        /// ads older than 300 seconds.
        /// </summary>
        private DateTime _adAvailableDate;

        private bool was_paused = true;
        /// <summary>
        /// Countdown of eligible ShowInterstitial calls; an interstitial may play only when it
        /// reaches 0, and it is set back to 10 after an interstitial closes.
        /// </summary>
        private int _InterstitialRounds = 10;

        /// <summary>
        /// Coins a watched "gold" ad from the old menus gives (UIController.ShowAdReward).
        /// </summary>
        public int CoinsForAd;

        /// <summary>
        /// Callers can check this before ShowRewardedAd, which does nothing when no ad is held.
        /// </summary>
        public bool IsRewardReady
        {
            get { return _rewardedVideoAd != null; }
        }

        private void Start()
        {
            var appId = "YOUR_FYBER_APP_ID";
            var securityToken = "YOUR_FYBER_SECURITY_TOKEN";
            FyberPlugin.FyberLogger.EnableLogging(true);
            Fyber.With(appId).WithSecurityToken(securityToken).Start();
            // The first rewarded video request goes out 5 seconds after the SDK is started,
            // through the shared coroutine helper.
            CoroutinesHolder.Instance.AfterSeconds(5, RequestRew);
            
            // GameController.RoundFinished is static, so this handler stays attached until
            // OnDestroy removes it.
            GameController.RoundFinished += GameControllerOnRoundFinished;
        }

        /// <summary>
        /// Raised with the ad tag only when a rewarded video finishes with AdStatus.OK; listeners
        /// decide what to grant for that tag.
        /// </summary>
        public static event Action<string> AdFinished;


        void Update()
        {
        }

        /// <summary>
        /// SDK callbacks are attached here and removed in OnDisable, so a disabled manager ignores
        /// availability and completion events.
        /// </summary>
        void OnEnable()
        {

            FyberCallback.NativeError += OnNativeExceptionReceivedFromSDK;
            FyberCallback.AdAvailable += OnAdAvailable;
            FyberCallback.AdNotAvailable += OnAdNotAvailable;
            FyberCallback.RequestFail += OnRequestFail;
            FyberCallback.AdStarted += OnAdStarted;
            FyberCallback.AdFinished += OnAdFinished;
            FyberCallback.VirtualCurrencySuccess += OnCurrencyResponse;
            FyberCallback.VirtualCurrencyError += OnCurrencyErrorResponse;

            Debug.Log("ADMANAGER_ONENABLE");
        }



        /// <summary>
        /// Stores the delivered ad by its format, so a newer ad of the same format replaces the one
        /// held.
        /// </summary>
        void OnAdAvailable(Ad ad)
        {
            Debug.Log("ADMANAGER_ONAVAILABLE");
            switch (ad.AdFormat)
            {
                case AdFormat.RewardedVideo:
                    _rewardedVideoAd = ad;
                    _adAvailableDate = DateTime.Now;
                    break;
                case AdFormat.Interstitial:
                    _interstitialAd = ad;
                    break;
            }
        }

        void OnApplicationPause(bool pauseStatus)
        {
            was_paused = true;
        }
        /// <summary>
        /// Clears the held ad of that format, so IsRewardReady and ShowInterstitial see that
        /// nothing is loaded.
        /// </summary>
        void OnAdNotAvailable(AdFormat adFormat)
        {
            Debug.Log("ADMANAGER_ONADNOTAVAILABLE");
            switch (adFormat)
            {
                case AdFormat.RewardedVideo:
                    _rewardedVideoAd = null;
                    break;
                case AdFormat.Interstitial:
                    _interstitialAd = null;
                    break;
            }
        }



        void OnDisable()
        {

            FyberCallback.NativeError -= OnNativeExceptionReceivedFromSDK;
            FyberCallback.AdAvailable -= OnAdAvailable;
            FyberCallback.AdNotAvailable -= OnAdNotAvailable;
            FyberCallback.RequestFail -= OnRequestFail;
            FyberCallback.AdStarted -= OnAdStarted;
            FyberCallback.AdFinished -= OnAdFinished;
            FyberCallback.VirtualCurrencySuccess -= OnCurrencyResponse;
            FyberCallback.VirtualCurrencyError -= OnCurrencyErrorResponse;
        }

        private void GameControllerOnRoundFinished()
        {
            // After more than 10 sessions, a missing rewarded ad is requested again at each round
            // end; below that, only the age check below sends requests.
            if ((int)GameSettings.GameSessionsAmount > 10 && !IsRewardReady)
            {
                RequestRew();
            }

            // Drops a rewarded ad older than 300 seconds and requests a new one. Before any
            // rewarded ad has arrived, _adAvailableDate still holds DateTime's default (year 1),
            // so this check passes and a request goes out every round.
            if ((DateTime.Now - _adAvailableDate).TotalSeconds > 300)
            {
                _rewardedVideoAd = null;
                RequestRew();
            }
        }
        /// <summary>
        /// Removes the static round handler so the destroyed singleton is no longer called.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            GameController.RoundFinished -= GameControllerOnRoundFinished;
        }
        void OnNativeExceptionReceivedFromSDK(string message)
        {
            Debug.Log("ADMANAGER_OnNativeExceptionReceivedFromSDK: " + message);
        }

        private void OnRequestFail(RequestError error)
        {
            Debug.Log("OnRequestError: " + error.Description);
        }

        /// <summary>
        /// A started interstitial is used up, so it is cleared and ShowInterstitial will request a
        /// new one.
        /// </summary>
        void OnAdStarted(Ad ad)
        {
            switch (ad.AdFormat)
            {
                case AdFormat.RewardedVideo:
                    break;
                case AdFormat.Interstitial:
                    _interstitialAd = null;
                    break;
            }
        }

        /// <summary>
        /// The ad is dropped whatever the status, and a new rewarded video is requested 2 seconds
        /// later.
        /// </summary>
        void OnAdFinished(AdResult result)
        {
            switch (result.AdFormat)
            {
                case AdFormat.RewardedVideo:
                    Debug.Log(String.Format("rewarded video closed with result '{0}' and message '{1}'",
                        result.Status, result.Message));

                    // Only a completed view counts: other statuses skip both the counter and the
                    // AdFinished event.
                    if (result.Status == AdStatus.OK)
                    {
                        switch (_adTag)
                        {
                            case "gold":
                                // A completed gold reward restarts the interstitial countdown,
                                // pushing the next interstitial 10 eligible calls away.
                                _InterstitialRounds = 10;
                                break;
                            case "spell":
                                break;
                            case "DoubleKingsChestGold":
                                break;
                            case "DoubleQuestReward":
                                break;
                            case "reroll":
                                break;
                            default:
                                // Unknown tags are logged as errors but are still counted and
                                // passed to AdFinished below.
                                Debug.LogError("Unexpected reward tag: " + _adTag);
                                break;
                        }
                        
                        GameSettings.AdsCompleted.Value++;
                        AdFinished.SafeInvoke(_adTag);
                    }
                    _rewardedVideoAd = null;
                    CoroutinesHolder.Instance.AfterSeconds(2, RequestRew);
                    _adTag = null;
                    break;
                case AdFormat.Interstitial:
                    Debug.Log("nterstitial closed with result: " + result.Status + "and message: " + result.Message);
                    // Any interstitial close, whatever its status, restarts the countdown at 10.
                    _InterstitialRounds = 10;
                    break;
            }
        }

        public void OnCurrencyResponse(VirtualCurrencyResponse response)
        {
            Debug.Log(
                "Delta of coins: " + response.DeltaOfCoins +
                ". Transaction ID: " + response.LatestTransactionId + ".\n" +
                "Curreny ID: " + response.CurrencyId + ". Currency Name: " + response.CurrencyName
            );

        }

        public void OnCurrencyErrorResponse(VirtualCurrencyErrorResponse vcsError)
        {
        }
        /// <summary>
        /// Asks the SDK for a rewarded video with its completion notification turned off; the
        /// answer arrives through OnAdAvailable or OnAdNotAvailable.
        /// </summary>
        public void RequestRew()
        {
            RewardedVideoRequester.Create().NotifyUserOnCompletion(false).Request();
            Debug.Log("ADMANAGER_REQUESTREW");
        }

        /// <summary>
        /// Plays the held rewarded ad and records the tag that OnAdFinished will report.
        /// </summary>
        public void ShowRewardedAd(string adTag)
        {
            if (_rewardedVideoAd != null)
            {
                _rewardedVideoAd.Start();
                _adTag = adTag;
            }
        }

        /// <summary>
        /// Each call made after GameSettings.NextAdTime (read from UnbiasedTime) lowers the
        /// countdown by one. Example: from 10, the tenth such call brings it to 0 and shows the
        /// interstitial if one is loaded. If none is loaded, the call requests one, and a later
        /// call shows it, because the countdown stays at 0.
        /// </summary>
        public void ShowInterstitial()
        {
            if (GameSettings.NextAdTime < UnbiasedTime.Instance.Now() && _InterstitialRounds > 0)
            {
                _InterstitialRounds--;
            }
            // An interstitial requested here becomes usable only once OnAdAvailable stores it.
            if (_interstitialAd == null)
            {
                RequestInterstitial();
            }

            if (_interstitialAd != null && _InterstitialRounds == 0 )
            {
                _interstitialAd.Start();
                // Cleared at once, so the next call requests a new interstitial.
                _interstitialAd = null;
            }
        }

        public void RequestInterstitial()
        {

            InterstitialRequester.Create().Request();
        }
    }
}
