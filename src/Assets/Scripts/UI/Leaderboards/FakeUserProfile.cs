/*
 * An IUserProfile with a fixed id and sprite and a settable username, which the leaderboard uses
 * for scene-defined players and for the player before a Facebook login.
 */
using Assets.Scripts.Services.Facebook;

using UnityEngine;

namespace Assets.Scripts.UI.Leaderboards
{
    public class FakeUserProfile : IUserProfile
    {
        public string Id
        {
            get { return _id; }
        }

        public string Username { get; set; }

        public Sprite Avatar
        {
            get { return _avatar; }
        }

        private readonly Sprite _avatar;
        private readonly string _id;

        public FakeUserProfile(string id, string username, Sprite avatar)
        {
            _id = id;
            Username = username;
            _avatar = avatar;
        }

        /// <summary>
        /// The callback is never run, so a row given this profile without a sprite keeps the sprite
        /// it already showed.
        /// </summary>
        void IUserProfile.LoadAvatar(System.Action action)
        { }
    }
}
