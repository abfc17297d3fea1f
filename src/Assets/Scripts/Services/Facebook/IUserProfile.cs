/*
 * Social user profile with id, username, avatar sprite, and LoadAvatar taking an Action callback.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Services.Facebook
{
    public interface IUserProfile
    {
        string Id { get; }
        string Username { get; }
        Sprite Avatar { get; }

        void LoadAvatar(Action action);
    }
}
