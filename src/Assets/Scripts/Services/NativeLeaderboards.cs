/*
 * Shows the leaderboard UI and reports scores through Unity's Social API. Each call first asks
 * SocialNetworksManager to authenticate with Google Play Games, and nothing further happens if
 * that fails.
 */
using Assets.Scripts.Extentions;
using Assets.Scripts.Services.SocialNetworking;
using UnityEngine;
using Social = UnityEngine.Social;

namespace Assets.Scripts.Services
{
    public class NativeLeaderboards : MonoBehaviour
    {

        [SerializeField]
        string _leaderboardId = "YOUR_LEADERBOARD_ID";

        public void Show()
        {
            MonoSingleton<SocialNetworksManager>.Instance.Authenticate(SocialNetworkType.GooglePlayGames, isAuthenticated =>
            {
                if (isAuthenticated)
                    Social.ShowLeaderboardUI();
            });
        }

        public void RepScore(int points)
        {
            MonoSingleton<SocialNetworksManager>.Instance.Authenticate(SocialNetworkType.GooglePlayGames, isAuthenticated =>
            {
                if (isAuthenticated)
                {
                    // The score goes to the leaderboard named by _leaderboardId, and the outcome
                    // is only logged.
                    Social.ReportScore(points, _leaderboardId, success =>
                    {
                        Debug.Log(success ? "Score successfully submited" : "Score submission failed");
                    });
                }
            });
        }
    }
}
