using System;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services.SocialNetworking;

namespace Assets.Scripts.Services.ProgressSavingSystem
{
	public partial class SocialProgressSavingSystem
	{
		/// <summary>
		/// Progress is kept under the local social platform's player id, so saving and loading
		/// first sign in there (at once when already signed in).
		/// </summary>
		private void CheckAuthentication(Action<bool> callback)
		{
			MonoSingleton<SocialNetworksManager>.Instance.Authenticate(SocialNetworkType.Local, callback);
		}
	}
}
