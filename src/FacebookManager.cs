/*
 * Keeps one static Facebook session for the whole game, so no instance is needed. Initialize has
 * to run before Login. Each Graph request's callback starts the next request. Other code learns
 * the outcome only through the LoggedIn and FriendsLoaded events and the static properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using Assets.Scripts.Services.Facebook;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// Facebook sign-in: after login the player's profile is read (and its name and picture kept in
/// GameSettings.FacebookPlayerData), LoggedIn is raised, then the friends are read and
/// FriendsLoaded is raised.
/// </summary>
public class FacebookManager : MonoBehaviour
{
    public static event Action<bool> LoggedIn;
    public static event Action FriendsLoaded;

    public static IUserProfile PlayerProfile { get; private set; }

    /// <summary>
    /// Null until the friends are loaded.
    /// </summary>
    public static IEnumerable<IUserProfile> Friends { get; private set; }

    public static bool IsLoggedIn
    {
        // Stays false between the SDK login and the profile answer, because PlayerProfile is set
        // only once the profile has loaded.
        get { return FB.IsLoggedIn && PlayerProfile != null; }
    }

    public static void Initialize()
    {
        // Repeated calls skip FB.Init once the SDK reports that it is initialized.
        if (!FB.IsInitialized)
        {
            FB.Init(null);
        }
    }

    public static void Login()
    {
        FB.LogInWithReadPermissions(new[] { "public_profile", "user_friends" }, result =>
        {
            // An error, or a login the user did not finish such as a cancel, reports false and
            // stops here without asking for the profile.
            if (!string.IsNullOrEmpty(result.Error) || !FB.IsLoggedIn)
            {
                LoggedIn.SafeInvoke(false);
                return;
            }
            FB.API("/me?fields=id,name", HttpMethod.GET, OnProfileLoaded);
        });
    }

    private static void OnProfileLoaded(IGraphResult result)
    {
        if (!string.IsNullOrEmpty(result.Error))
        {
            Debug.LogError("Unable to load Facebook profile: " + result.Error);
            LoggedIn.SafeInvoke(false);
            return;
        }

        var profile = new FacebookUserProfile(result.ResultDictionary);
        PlayerProfile = profile;
        // The avatar loads in the background, so LoggedIn(true) below fires before
        // FacebookPlayerData is filled. If the picture fails, that data is never set.
        profile.LoadAvatar(() =>
        {
            SingletonResourcesAsset<GameSettings>.Instance.FacebookPlayerData = new FacebookData
            {
                Nickname = profile.Username,
                Avatar = profile.Avatar
            };
        });
        LoggedIn.SafeInvoke(true);
        FB.API("/me/friends?fields=id,name", HttpMethod.GET, OnFriendsLoaded);
    }

    private static void OnFriendsLoaded(IGraphResult result)
    {
        if (!string.IsNullOrEmpty(result.Error))
        {
            Debug.LogError("Unable to load Facebook friends: " + result.Error);
            // On failure Friends keeps its earlier value, which is null on the first try, and
            // FriendsLoaded is not raised.
            return;
        }

        // Expects "data" to be a list of objects that each have an id and a name. ToList copies
        // the result into a list, so Friends can be enumerated more than once.
        Friends = ((IEnumerable<object>) result.ResultDictionary["data"])
            .Select(friend => (IUserProfile) new FacebookUserProfile((IDictionary<string, object>) friend))
            .ToList();
        FriendsLoaded.SafeInvoke();
    }

    /// <summary>
    /// A Facebook user from a Graph answer's id and name; the picture is read on LoadAvatar.
    /// </summary>
    private class FacebookUserProfile : IUserProfile
    {
        public FacebookUserProfile(IDictionary<string, object> user)
        {
            Id = (string) user["id"];
            Username = (string) user["name"];
        }

        public string Id { get; private set; }
        public string Username { get; private set; }
        public Sprite Avatar { get; private set; }

        public void LoadAvatar(Action action)
        {
            FB.API("/" + Id + "/picture?type=square", HttpMethod.GET, result =>
            {
                if (!string.IsNullOrEmpty(result.Error))
                {
                    Debug.LogError("Unable to load Facebook picture: " + result.Error);
                    return;
                }
                // The sprite covers the whole texture with a centered pivot. The action runs only
                // when the picture loads.
                Avatar = Sprite.Create(result.Texture, new Rect(0, 0, result.Texture.width, result.Texture.height), new Vector2(0.5f, 0.5f));
                action.SafeInvoke();
            });
        }
    }
}
