/*
 * A shared shortage screen. Appear switches on the message for the missing resource and opens the
 * screen. For crowns or coins it also shows the rewarded-ad button when an ad reward is ready.
 */
using Assets.Scripts;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using Assets.Scripts.UI.Components;
using UnityEngine;

public class NotEnoughCrownsScreen : MonoSingleton<NotEnoughCrownsScreen>
{
    [SerializeField] private GameObject _screen;
    [SerializeField] private GameObject _crownsTest;
    [SerializeField] private GameObject _starsTest;
    [SerializeField] private GameObject _coinsTest;
    [SerializeField] private WatchAdButton _freeChest;

    protected override void Awake()
    {
        base.Awake();

        // The ad button is set up once, after the base singleton Awake.
        _freeChest.Initialize();
    }

    public void Appear(ResourceType resourceType)
    {
        // Stars never offer the ad. Any other resource type opens the screen with no message.
        switch (resourceType)
        {
            case ResourceType.Crowns:
                _crownsTest.gameObject.SetActive(true);
                if (AdManager.Instance.IsRewardReady)
                {
                    _freeChest.gameObject.SetActive(true);
                }
                break;
            case ResourceType.Stars:
                _starsTest.gameObject.SetActive(true);
                break;
            case ResourceType.Coins:
                _coinsTest.gameObject.SetActive(true);
                if (AdManager.Instance.IsRewardReady)
                {
                    _freeChest.gameObject.SetActive(true);
                }
                break;
        }

        _screen.gameObject.SetActive(true);
    }

    /// <summary>
    /// All three texts and the ad button are turned off here so the next Appear shows only its own.
    /// </summary>
    public void Hide()
    {
        _freeChest.gameObject.SetActive(false);
        _crownsTest.gameObject.SetActive(false);
        _starsTest.gameObject.SetActive(false);
        _coinsTest.gameObject.SetActive(false);
        _screen.gameObject.SetActive(false);
    }
}
