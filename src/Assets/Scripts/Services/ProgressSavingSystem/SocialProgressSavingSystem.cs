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
			CheckAuthentication(result =>
			{
				if (result)
				{
					if (_saveGameProgressCallback != null)
					{
						Debug.LogError("SaveGameProgress is still in use!");
					}

					_saveGameProgressCallback = response =>
					{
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
						_loadGameProgressCallback = null;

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
		}
	}
}
