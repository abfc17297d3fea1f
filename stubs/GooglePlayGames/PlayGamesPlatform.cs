// Stand-in for the Google Play Games plugin: the platform object; the local player signs in through UnityEngine.Social.
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Video;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform _instance;

        public static PlayGamesPlatform Instance
        {
            get { return _instance ?? (_instance = new PlayGamesPlatform()); }
        }

        public VideoClient Video { get; private set; }

        private PlayGamesPlatform()
        {
            Video = new VideoClient();
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            _instance = new PlayGamesPlatform();
        }

        public static void Activate()
        {
            Debug.Log("PlayGamesPlatform activated");
        }
    }
}
