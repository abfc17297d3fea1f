/*
 * Plays Fyber rewarded videos and interstitials. The SDK's AdAvailable and AdNotAvailable events
 * fill or clear one cached Ad per format, and the show methods play the cached Ad and then drop
 * it, so each is used once. A rewarded video's payout depends on the tag passed when it was shown,
 * which OnAdFinished reads back after the video closes. Interstitials are held back by a countdown
 * of calls and by GameController.NextAdTime. A gold reward moves NextAdTime three minutes ahead
 * and saves it to PlayerPrefs.
 */
using FyberPlugin;
using UnityEngine;

public class AdManager : MonoBehaviour
{
    public GameController GameController;
    public RouletteHouseScript RouletHouse ;
    public int        CoinsForAd;
    private Ad rewardedVideoAd;
    private Ad interstitialAd ;
    /// <summary>
    /// Tag given when a rewarded video is shown: "gold" and "reroll" pick the reward in
    /// OnAdFinished, and any other value grants nothing. It is cleared after every rewarded video
    /// finishes.
    /// </summary>
    private string _adTag;
    bool was_paused = true;
    /// <summary>
    /// Number of ShowInterstitial calls left before one may play. It is reset to 10 after a gold
    /// reward or after a finished interstitial.
    /// </summary>
    private int _InterstitialRounds = 10;
    
    private void Start()
    {
        FyberLogger.EnableLogging(true);
        var appId = "YOUR_FYBER_APP_ID";
        var securityToken = "YOUR_FYBER_SECURITY_TOKEN";
        var settings = Fyber.With(appId).WithSecurityToken(securityToken).Start();
        
        // Asks for the first rewarded video at once, so IsRewardedReady can become true without
        // any other call.
        RequestRew();
        
    }



    private void Update()
    {
    }

    private void OnEnable()
    {
        // Every handler added here is removed in OnDisable. Events raised while this component is
        // disabled are never handled.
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

    private void OnAdAvailable(Ad ad)
    {
        Debug.Log("ADMANAGER_ONAVAILABLE");
        switch (ad.AdFormat)
        {
            case AdFormat.REWARDED_VIDEO:
                rewardedVideoAd = ad;
                break;
            case AdFormat.INTERSTITIAL:
                interstitialAd = ad;
                break;
        }
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        was_paused = true;
    }

    private void OnAdNotAvailable(AdFormat adFormat)
    {
        Debug.Log("ADMANAGER_ONADNOTAVAILABLE");
        switch (adFormat)
        {
            case AdFormat.REWARDED_VIDEO:
                rewardedVideoAd = null;
                break;
            case AdFormat.INTERSTITIAL:
                interstitialAd = null;
                break;
        }
    }

    private void OnDisable()
    {
        FyberCallback.NativeError -= OnNativeExceptionReceivedFromSDK;
        FyberCallback.AdAvailable -= OnAdAvailable;
        FyberCallback.AdNotAvailable -= OnAdNotAvailable;

        FyberCallback.RequestFail -= OnRequestFail;
        FyberCallback.AdStarted -= OnAdStarted;
        FyberCallback.AdFinished -= OnAdFinished;

        FyberCallback.VirtualCurrencySuccess -= OnCurrencyResponse;
        FyberCallback.VirtualCurrencyError -= OnCurrencyErrorResponse;
        Debug.Log("ADMANAGER_ONDISABLE");
    }

    public void OnNativeExceptionReceivedFromSDK(string message)
    {
        Debug.Log("ADMANAGER_OnNativeExceptionReceivedFromSDK");
    }

    private void OnRequestFail(RequestError error)
    {
        Debug.Log("OnRequestError: " + error.Description);
    }

    private void OnAdStarted(Ad ad)
    {
        switch (ad.AdFormat)
        {
            case AdFormat.REWARDED_VIDEO:

                break;
            case AdFormat.INTERSTITIAL:
                // Dropped as soon as it starts, so ShowInterstitial cannot start the same ad twice
                // and will request a new one on its next call.
                interstitialAd = null;
                break;
        }
    }

    private void OnAdFinished(AdResult result)
    {
        switch (result.AdFormat)
        {
            case AdFormat.REWARDED_VIDEO:
                Debug.Log("rewarded video closed with result: " + result.Status + "and message: " + result.Message);
                // Only a video watched to the end pays out. An early close skips the reward but
                // still triggers the new request below.
                if (result.Message == "CLOSE_FINISHED")
                {
                    if (_adTag == "gold")
                    {
                        GameController.UIController.ShowAdReward();
                        if (GameController.PlayerCharacter.IsDead)
                        {
                            GameController.UIController.HideGameOverMenu();
                        }
                        else if (GameController.LevelController.IsInRouletteHouse)
                        {
                            GameController.UIController.HideRouletteHouseUi();

                        }
                        GameController.NextAdTime = UnbiasedTime.Instance.Now().AddSeconds(180);
                        _InterstitialRounds = 10;
                        // ToBinary packs the whole DateTime, including its Kind, into one long,
                        // which is stored as text.
                        PlayerPrefs.SetString("NextAdTime", GameController.NextAdTime.ToBinary().ToString());

                    }
                    else if (_adTag == "reroll")
                    {
                        RouletHouse.Reroll();
                    }
                }
                // Invoke calls the method by name, so renaming RequestRew silently stops the
                // delayed request for the next video.
                Invoke("RequestRew",1);
                _adTag = null;
                break;
            case AdFormat.INTERSTITIAL:
                Debug.Log("nterstitial closed with result: " + result.Status + "and message: " + result.Message);
                _InterstitialRounds = 10;
                break;
        }
    }

    public void OnCurrencyResponse(VirtualCurrencyResponse response)
    {
        Debug.Log("Delta of coins: " + response.DeltaOfCoins + ". Transaction ID: " + response.LatestTransactionId +
                  ".\nCurreny ID: " + response.CurrencyId + ". Currency Name: " + response.CurrencyName);
    }

    public void OnCurrencyErrorResponse(VirtualCurrencyErrorResponse vcsError)
    {
        
    }

    public bool IsRewardedReady()
    {
        if (rewardedVideoAd != null)
        {
            return true;
        }
        return false;
    }
    public void RequestRew()
    {
        RewardedVideoRequester.Create()
            .NotifyUserOnCompletion(false)
            .Request();
            Debug.Log("ADMANAGER_REQUESTREW");
    }

    public void ShowHeyzapAd(string _tag)
    {
        // Does nothing when no video is cached. The cached ad is cleared so the same video cannot
        // start twice.
        if (rewardedVideoAd != null)
        {
            rewardedVideoAd.Start();
            _adTag = _tag;
            rewardedVideoAd = null;
        }
    }
    public void ShowInterstitial()
    {
        // A call counts only after NextAdTime has passed, and the count never goes below zero.
        // Example: after a reset to 10, the tenth counted call brings it to 0 and an ad plays if
        // one is cached. If none is cached, the count stays at 0 and the first later call that
        // finds an ad plays it.
        if (GameController.NextAdTime < UnbiasedTime.Instance.Now() && _InterstitialRounds > 0)
        {
            _InterstitialRounds--;
        }

        if (interstitialAd == null)
        {
            // The answer comes later through OnAdAvailable, so an ad requested here can be shown
            // no earlier than a later call.
            RequestInterstitial();
        }

        if (interstitialAd != null && _InterstitialRounds == 0)
        {
            interstitialAd.Start();
            interstitialAd = null;
        }
    }
    
    public void RequestInterstitial()
    {
        InterstitialRequester.Create()
            .Request();
    }


}
