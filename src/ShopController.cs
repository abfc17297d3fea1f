/*
 * Builds and opens the shop screen. It fills a grid with one ShopItem tile per entry of
 * ShopItems.Data, each tied to the shared confirmation dialog. Tiles are built on the first enable
 * and rebuilt once when Purchaser reports initialization, so crown prices can switch from the
 * placeholder to store prices. ShowShop opens in "in" mode, which rolls out the bot panel and
 * hides the start menu, or in "over" mode, which animates a separate bot panel. It records the
 * mode so HideShop undoes the matching changes.
 */
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Shop;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopController : MonoBehaviour
{

    [SerializeField] private UIController _uiController;
    [SerializeField] private GameObject _startMenu;
    [SerializeField] private GameObject _shopScreen;
    [SerializeField] private Button _shopButton;
    [SerializeField] private GameObject _crown;
    [SerializeField] private GameObject _crowns;
    [SerializeField] private GameObject _coin;
    [SerializeField] private GameObject _coins;
    [SerializeField] private KingRewardButton _kingRewardButton;
    [SerializeField] private GameObject _nextRewardLable;

    [SerializeField] private ShopItem _shopItemPrefab;
    [SerializeField] private RectTransform _grid;
    [SerializeField] private BuyItemConfirmationDialog _confirmationDialog;
    [SerializeField]
    private GameObject _botPanel;

    public bool IsOpen { get; private set; }
    /// <summary>
    /// Updated only for "in" or "over". Any other pos opens the screen but keeps the earlier mode,
    /// so the next hide undoes that earlier mode's changes.
    /// </summary>
    private string _position;
    

    private readonly List<ShopItem> _shopItems = new List<ShopItem>();

    private void Awake()
    {
        Assets.Scripts.Services.Purchaser.Initialized += PurchaserOnInitialized;
        _kingRewardButton.Initialize();
    }

    private void OnEnable()
    {
        // Passing false builds the tiles only when the list is empty, so re-enabling the
        // controller does not duplicate them.
        PurchaserOnInitialized(false);      
    }

    private void OnDestroy()
    {
        Assets.Scripts.Services.Purchaser.Initialized -= PurchaserOnInitialized;
    }

    private void PurchaserOnInitialized(bool flag)
    {

        // On a true flag the handler unsubscribes so the rebuild happens once, destroys the
        // existing tiles, then falls through to build fresh ones. A false flag from the event
        // returns early if tiles already exist.
        if (flag)
        {
            Assets.Scripts.Services.Purchaser.Initialized -= PurchaserOnInitialized;
            foreach (var item in _shopItems)
                Destroy(item.gameObject);
            _shopItems.Clear();
        }


        else if (_shopItems.Count > 0)
            return;

        foreach (var shopItemDescription in Assets.Scripts.Shop.ShopItems.Data)
        {
            var shopItem = Instantiate(_shopItemPrefab);
            shopItem.Initialize(shopItemDescription, _confirmationDialog);
            // Passing false keeps the prefab's local layout values under the grid instead of
            // preserving its world position.
            shopItem.transform.SetParent(_grid, false);
            _shopItems.Add(shopItem);
        }
    }

    public void ShowShop(string pos)
    {
        // Returns early if the screen is already open, so repeated calls neither replay the
        // animation nor overwrite the recorded mode.
        if (_shopScreen.gameObject.activeSelf)
            return;

        _shopScreen.gameObject.SetActive(true);
        _shopScreen.GetComponent<Animator>().Play("Appearance");

        _crown.gameObject.SetActive(true);
        _crowns.gameObject.SetActive(true);
        _coin.gameObject.SetActive(true);
        _coins.gameObject.SetActive(true);
        _kingRewardButton.gameObject.SetActive(true);
        // The next-reward label shows only while the king reward button is not full.
        _nextRewardLable.gameObject.SetActive(!_kingRewardButton.IsFull);

        if (pos == "in")
        {
            _uiController.RolloutBotPanel();
            _uiController.HideStartMenu();
            _position = pos;
        }
        else if (pos == "over")
        {
            _botPanel.gameObject.SetActive(true);
            _botPanel.GetComponent<Animator>().Play("Rollout");
            _position = pos;
        }
        IsOpen = true;
    }
        

    public void HideShop()
    {
        _shopScreen.gameObject.SetActive(false);
        if (_position == "in")
        {
            _uiController.ShowStartMenu();
            _uiController.RolldownBotPanel();
        }
        else if (_position == "over")
        {
            _botPanel.gameObject.SetActive(false);
        }

        IsOpen = false;
    }

    /// <summary>
    /// With true, this works like HideShop except that "in" mode only rolls the bot panel down and
    /// leaves the start menu hidden.
    /// </summary>
    public void HideShop(bool dontShowStartMenu)
    {
        if (dontShowStartMenu)
        {
            _shopScreen.gameObject.SetActive(false);
            if (_position == "in")
            {
                _uiController.RolldownBotPanel();
            }
            else if (_position == "over")
            {
                _botPanel.gameObject.SetActive(false);
            }
            IsOpen = false;
        }
        else
        {
            HideShop();
        }
    }
}
