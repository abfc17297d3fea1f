// Stand-in for the Google Play Games plugin: the client configuration and response status types.
namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public static readonly PlayGamesClientConfiguration DefaultConfiguration = new PlayGamesClientConfiguration();
    }

    public enum ResponseStatus
    {
        Success = 1
    }

    public static class CommonTypesUtil
    {
        public static bool StatusIsSuccess(ResponseStatus status)
        {
            return status > 0;
        }
    }
}
