/*
 * Loads and saves game progress through Client.Instance for the signed-in social user, once
 * CheckAuthentication succeeds. Each direction keeps one stored callback and captures _abortsCount
 * when its request starts. Abort clears both callbacks and bumps the counter, so replies to
 * earlier requests are dropped.
 */
using System;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services.ServerAPI;
using ServerSharedCode.ProgressSaving;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Assets.Scripts.Services.ProgressSavingSystem
{
	public partial class SocialProgressSavingSystem : IProgressSavingSystem
	{
		private Action<SetGameProgressResponseModel> _saveGameProgressCallback;
		private Action<GetGameProgressResponseModel> _loadGameProgressCallback;
		/// <summary>
		/// Bumped by each Abort; a reply is honoured only while the counter equals the value
		/// captured when its request began.
		/// </summary>
		private int _abortsCount;

		public string UserId
		{
			get { return Social.localUser != null ? Social.localUser.id : null; }
		}

		public string Username
		{
			get { return Social.localUser != null ? Social.localUser.userName : null; }
		}

		public void Save(GameProgress cloudGameProgress, Action<bool> callback)
		{
			var abortsCount = _abortsCount;
			CheckAuthentication(result =>
			{
				if (result)
				{
					// A save started while one is pending only logs an error, and the stored
					// callback is still replaced.
					if (_saveGameProgressCallback != null)
					{
						Debug.LogError("SaveGameProgress is still in use!");
					}

					_saveGameProgressCallback = response =>
					{
						// The client still holds this callback after Abort, so a late response is dropped here.
						if (abortsCount != _abortsCount) return;
						_saveGameProgressCallback = null;
						callback.SafeInvoke(response != null && response.IsSucceeded);
					};

					Client.Instance.SaveGameProgress(UserId, cloudGameProgress, _saveGameProgressCallback);
				}
				else
				{
					callback.SafeInvoke(false);
				}
			});
		}

		public void Load(Action<bool, GameProgress> callback)
		{
			var abortsCount = _abortsCount;
			CheckAuthentication(result =>
			{
				if (result)
				{
					if (_loadGameProgressCallback != null)
					{
						Debug.LogError("LoadGameProgress is still in use!");
					}

					_loadGameProgressCallback = response =>
					{
						if (abortsCount != _abortsCount) return;
						_loadGameProgressCallback = null;

						// A null reply is a failure. A missing or empty payload is a success with
						// GameProgress.Empty, so a first sync sees no cloud data rather than an
						// error.
						if (response == null)
						{
							callback.SafeInvoke(false, null);
						}
						else if (response.GameProgress == null || response.GameProgress.Length == 0)
						{
							callback.SafeInvoke(true, GameProgress.Empty);
						}
						else
						{
							callback.SafeInvoke(true, GameProgress.FromByteArray(response.GameProgress));
						}
					};

					Client.Instance.LoadGameProgress(UserId, _loadGameProgressCallback);
				}
				else
				{
					callback.SafeInvoke(false, null);
				}
			});
		}

		void IProgressSavingSystem.Abort()
		{
			_saveGameProgressCallback = null;
			_loadGameProgressCallback = null;
			_abortsCount++;
		}
	}
}
