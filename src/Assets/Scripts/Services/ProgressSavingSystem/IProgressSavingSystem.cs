/*
 * Contract for saving and loading GameProgress for a user id and name. Save and Load report
 * through callbacks carrying a bool, and Load's also carries GameProgress.
 */
using System;
using Assets.Scripts.Services.SocialNetworking;

namespace Assets.Scripts.Services.ProgressSavingSystem
{
    public interface IProgressSavingSystem
    {
        string UserId { get; }
        string Username { get; }

        void Save(GameProgress cloudGameProgress, Action<bool> callback);
        void Load(Action<bool, GameProgress> callback);
        void Abort();
    }
}
