// Warnings:
//  1. Never reorder existing elements from this list or change their number
//  2. When creating new social network type - add new element at the end of the list
namespace Assets.Scripts.Services.SocialNetworking
{
    /// <summary>
    /// Stored by number.
    /// </summary>
    public enum SocialNetworkType
    {
        Facebook,
        GooglePlayGames,
        GameCenter,
        /// <summary>
        /// Alias of GooglePlayGames, value 1.
        /// </summary>
        Local = GooglePlayGames
    }
}
