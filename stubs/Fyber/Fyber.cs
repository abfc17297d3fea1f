// Stand-in for the Fyber ads SDK: every request finds an ad, and a started ad is watched to the end on the next frame.
using System;

namespace FyberPlugin
{
    public enum AdFormat
    {
        RewardedVideo,
        Interstitial
    }

    public enum AdStatus
    {
        OK
    }

    public class Settings
    {
    }

    public class Fyber
    {
        private readonly string _appId;

        private Fyber(string appId)
        {
            _appId = appId;
        }

        public static Fyber With(string appId)
        {
            return new Fyber(appId);
        }

        public Fyber WithSecurityToken(string securityToken)
        {
            return this;
        }

        public Settings Start()
        {
            FyberLogger.Log("started for app " + _appId);
            return new Settings();
        }
    }

    public static class FyberLogger
    {
        private static bool _enabled;

        public static void EnableLogging(bool shouldLog)
        {
            _enabled = shouldLog;
        }

        internal static void Log(string message)
        {
            if (_enabled)
                UnityEngine.Debug.Log("Fyber: " + message);
        }
    }

    public class Ad
    {
        public AdFormat AdFormat { get; private set; }

        internal Ad(AdFormat adFormat)
        {
            AdFormat = adFormat;
        }

        public void Start()
        {
            FyberLogger.Log(AdFormat + " ad started");
            FyberCallback.RaiseAdStarted(this);
            new UnityEngine.GameObject("FyberAdPlayer").AddComponent<AdPlayer>().Ad = this;
        }
    }

    internal class AdPlayer : UnityEngine.MonoBehaviour
    {
        internal Ad Ad;

        private void Update()
        {
            Destroy(gameObject);
            FyberLogger.Log(Ad.AdFormat + " ad finished");
            FyberCallback.RaiseAdFinished(new AdResult(Ad.AdFormat, AdStatus.OK, "CLOSE_FINISHED"));
        }
    }

    public class AdResult
    {
        public AdFormat AdFormat { get; private set; }
        public AdStatus Status { get; private set; }
        public string Message { get; private set; }

        internal AdResult(AdFormat adFormat, AdStatus status, string message)
        {
            AdFormat = adFormat;
            Status = status;
            Message = message;
        }
    }

    public class RequestError
    {
        public string Description { get; private set; }
    }

    public class VirtualCurrencyResponse
    {
        public double DeltaOfCoins { get; private set; }
        public string LatestTransactionId { get; private set; }
        public string CurrencyId { get; private set; }
        public string CurrencyName { get; private set; }
    }

    public class VirtualCurrencyErrorResponse
    {
    }

    public class RewardedVideoRequester
    {
        public static RewardedVideoRequester Create()
        {
            return new RewardedVideoRequester();
        }

        public RewardedVideoRequester NotifyUserOnCompletion(bool notifyUser)
        {
            return this;
        }

        public void Request()
        {
            FyberLogger.Log("rewarded video available");
            FyberCallback.RaiseAdAvailable(new Ad(AdFormat.RewardedVideo));
        }
    }

    public class InterstitialRequester
    {
        public static InterstitialRequester Create()
        {
            return new InterstitialRequester();
        }

        public void Request()
        {
            FyberLogger.Log("interstitial available");
            FyberCallback.RaiseAdAvailable(new Ad(AdFormat.Interstitial));
        }
    }

    public static class FyberCallback
    {
        public static event Action<string> NativeError;
        public static event Action<Ad> AdAvailable;
        public static event Action<AdFormat> AdNotAvailable;
        public static event Action<RequestError> RequestFail;
        public static event Action<Ad> AdStarted;
        public static event Action<AdResult> AdFinished;
        public static event Action<VirtualCurrencyResponse> VirtualCurrencySuccess;
        public static event Action<VirtualCurrencyErrorResponse> VirtualCurrencyError;

        internal static void RaiseAdAvailable(Ad ad)
        {
            if (AdAvailable != null)
                AdAvailable(ad);
        }

        internal static void RaiseAdStarted(Ad ad)
        {
            if (AdStarted != null)
                AdStarted(ad);
        }

        internal static void RaiseAdFinished(AdResult result)
        {
            if (AdFinished != null)
                AdFinished(result);
        }
    }
}
