// The shop jobs' scene values: the armor window's helmets, the offer lines, the test drive and skin buttons, the shop screen, the premium packs.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Scripts;
using Assets.Scripts.PremiumPacks;
using Assets.Scripts.Services;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Windows;
using UnityEngine;
using UnityEngine.UI;

public partial class Scene
{
    partial void BuildShop()
    {
        var ui = (UIController)_sceneObjects[typeof(UIController)];
        // The armor window: a helmet for each hero but the last (sold for stars by BuySkinButton), with its lock and "to play" marks.
        var armorWindow = Inside(ui, ui.gameObject, "ArmorWindow");
        armorWindow.SetActive(false);
        ui.ArmorImages = Enumerable.Range(0, Heroes.GetLength(0) - 1).Select(i =>
        {
            var helmet = Placeholder(Heroes[i, 0], armorWindow.transform);
            Placeholder("Lock", helmet.transform);
            Placeholder("ToPlay", helmet.transform);
            helmet.AddComponent<Button>().onClick.AddListener(() => ui.CheckArmor(i));
            return helmet.GetComponent<Image>();
        }).ToList();
        Inside(ui, armorWindow, "CurArmorName", "ArmorPrice", "BuyArmorButton", "ArmorWindowPlayButton");
        ui.BuyArmorButton.onClick.AddListener(ui.BuyArmor);
        ui.ArmorWindowPlayButton.onClick.AddListener(((GameController)_sceneObjects[typeof(GameController)]).Go);
        // The start screen's helmets button zooms to the hero, where the armor window opens; the helmets tutorial goes through them.
        ui.ArmorButton = Wired(ui.transform, "ArmorButton", ui.HideStartMenu);
        ui.ArmorButton.onClick.AddListener(((LevelController)_sceneObjects[typeof(LevelController)]).ZoomToHero);
        var tutorial = _sceneObjects[typeof(Assets.Scripts.Tutorial.TutorialController)];
        Set(tutorial, "_helmetsButton", ui.ArmorButton);
        Set(tutorial, "_helmetsScreenAnimator", armorWindow.GetComponent<Animator>());
        Set(tutorial, "_buyHelmetButton", ui.BuyArmorButton);
        Set(tutorial, "_useHelmetButton", ui.ArmorWindowPlayButton);
        // The offer lines at a game over wait hidden, with their labels.
        foreach (var line in new[] { "BuySkinLine", "BuyPiggyBankLine", "KingsRewardLine", "WinPrizeLine" }) Inside(ui, ui.gameObject, line).SetActive(false);
        Inside(ui, ui.BuySkinLine, "BuyItemName", "BuyItemPrice");
        Inside(ui, ui.BuyPiggyBankLine, "BuyPyggyPrice");
        // The king's banner's chest window: its own object (not the shop's king's chest window), hidden until the banner shows it.
        var kingsChestWindow = Inside(ui, ui.gameObject, "KingsChestWindow");
        kingsChestWindow.SetActive(false);
        Inside(ui, kingsChestWindow, "KingsChestParticle", "KingsChestWindowChest", "KingsChestWindowOpenButton", "KingsChestYesButton", "KingsChestNoButton",
            "KingsChestPlayButton", "KingsChestRemindText", "KingsChestTimeToRewardText", "KingsChestWinTimeText", "KingsChestWinTotalGoldText",
            "KingsChestWinTakeRewardText");

        // The game-over screen's offers: a skin, the piggy bank, three test drives, the premium packs.
        var gameOver = _sceneObjects[typeof(GameOverScreen)];
        Set(gameOver, "_buySkinButton", Clickable<BuySkinButton>("BuySkinButton", gameOver.transform));
        Set(gameOver, "_buyPiggyBankButton", Clickable<BuySkinButton>("BuyPiggyBankButton", gameOver.transform));
        var testDrives = Placeholder("TestDriveButtons", gameOver.transform);
        Set(gameOver, "_testDriveButtonsContainer", testDrives);
        Set(gameOver, "_testDriveButtons", Enumerable.Range(1, 3).Select(i => Clickable<TestDriveButton>("TestDriveOffer" + i, testDrives.transform)).ToList());

        // The shop: its items sit in the shop screen's grid; an item is a button of its own.
        var shop = _sceneObjects[typeof(ShopController)];
        var shopScreen = Inside(shop, shop.gameObject, "_shopScreen");
        shopScreen.SetActive(false);
        Inside(shop, shopScreen, "_grid");
        // The start screen's shop button and the shop's close button, which the king's shop tutorial goes through.
        var shopButton = Wired(_sceneObjects[typeof(StartMenuScreen)].transform, "ShopButton", () => ((ShopController)shop).ShowShop("in"));
        Set(shop, "_shopButton", shopButton);
        Set(tutorial, "_shopButton", shopButton);
        Set(tutorial, "_shopCloseButton", Wired(shopScreen.transform, "CloseButton", ((ShopController)shop).HideShop));
        Set(shop, "_shopItemPrefab", Clickable<Assets.Scripts.UI.Shop.ShopItem>("ShopItem", _prefabs.transform));
        var confirmation = _sceneObjects[typeof(Assets.Scripts.UI.Shop.BuyItemConfirmationDialog)];
        Set(confirmation, "_shopItem", Clickable<Assets.Scripts.UI.Shop.ShopItem>("ShopItem", confirmation.transform));
        // The "not enough" screen: one label a currency, each shown by itself.
        var notEnough = _sceneObjects[typeof(NotEnoughCrownsScreen)];
        var notEnoughScreen = Inside(notEnough, notEnough.gameObject, "_screen");
        notEnoughScreen.SetActive(false);
        foreach (var currency in new[] { "crowns", "stars", "coins" })
        {
            var label = Placeholder(currency + "Text", notEnoughScreen.transform);
            label.AddComponent<TMPro.TextMeshProUGUI>().text = "Not enough " + currency;
            label.AddComponent<TextLocalizator>();
            label.SetActive(false);
            Set(notEnough, "_" + currency + "Test", label);
        }

        // The premium packs: three descriptions (times in hours), a pack view for each under the game-over screen, the
        // temporary offer's own in its window and its button on the start screen.
        var manager = _sceneObjects[typeof(PremiumPackManager)];
        Set(manager, "_tempOffer", Pack("temp_offer", Heroes[31, 1], 48f, 0f, "-75%", Reward(ResourceType.Crowns, 100, 100, 1, 10), Reward(ResourceType.Coins, 5000, 5000, 1, 500)));
        Set(manager, "_starterPack", Pack("starter_pack", "", 0f, 24f, "-50%", Reward(ResourceType.Crowns, 50, 50, 1, 10), Reward(ResourceType.Coins, 2000, 2000, 1, 500)));
        Set(manager, "_warriorPack", Pack("warrior_pack", Heroes[12, 1], 0f, 24f, "-60%", Reward(ResourceType.Stars, 50, 50, 1, 10), Reward(ResourceType.Coins, 3000, 3000, 1, 500)));
        var packs = _sceneObjects[typeof(PremiumPacksController)];
        packs.transform.SetParent(gameOver.transform, false);
        Set(packs, "_premiumPacks", new List<PremiumPack>
        {
            PackView<TempOfferPack>("TempOfferPack", "temp_offer", packs.transform), PackView<PremiumPack>("StarterPack", "starter_pack", packs.transform),
            PackView<PremiumPack>("WarriorPack", "warrior_pack", packs.transform)
        });
        var tempOfferWindow = _sceneObjects[typeof(TempOfferWindow)];
        Set(tempOfferWindow, "_premiumPack", PackView<TempOfferPack>("TempOfferPack", "temp_offer", tempOfferWindow.transform));
        Set(tempOfferWindow, "_closeButton", Clickable<ButtonComponent>("CloseButton", tempOfferWindow.transform));
        var startMenu = _sceneObjects[typeof(StartMenuScreen)];
        var tempOfferButton = Clickable<ButtonComponent>("TempOfferButton", startMenu.transform);
        Set(startMenu, "_tempOfferButton", tempOfferButton);
        Set(startMenu, "_tempOfferTimer", Placeholder("Timer", tempOfferButton.transform).AddComponent<TMPro.TextMeshProUGUI>());
        Set(startMenu, "_tempOfferTimerFormat", "{0:00}:{1:00}:{2:00}");
    }

    /// <summary>Fills the owner's fields with objects inside parent named after them, as a window holds its labels and buttons.</summary>
    private static GameObject Inside(object owner, GameObject parent, params string[] fields)
    {
        GameObject last = null;
        foreach (var name in fields)
        {
            var type = owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FieldType;
            last = Placeholder(name.TrimStart('_'), parent.transform);
            Set(owner, name, type == typeof(GameObject) ? last : (object)(last.GetComponent(type) ?? last.AddComponent(type)));
        }
        return last;
    }

    /// <summary>A pack's view, hidden until the game sets its description and shows it.</summary>
    private static T PackView<T>(string name, string productId, Transform parent) where T : PremiumPack
    {
        var pack = Clickable<T>(name, parent);
        Set(pack, "_productId", productId);
        Set(pack, "_format", "{0:00}:{1:00}:{2:00}");
        Set(pack, "_resourceSpawnInterval", 0.3f);
        if (pack is TempOfferPack)
        {
            var tryButton = Clickable<ButtonComponent>("TryButton", pack.transform);
            tryButton.gameObject.SetActive(false);
            Set(pack, "_tryButton", tryButton);
        }
        pack.gameObject.SetActive(false);
        return pack;
    }

    private static PremiumPackDescription Pack(string productId, string helmetId, float expirationHours, float offsetHours, string discount, params RewardInformation[] rewards)
    {
        var pack = new PremiumPackDescription();
        Set(pack, "_productId", productId);
        Set(pack, "_helmetId", helmetId);
        Set(pack, "_expirationTime", expirationHours);
        Set(pack, "_offsetTime", offsetHours);
        Set(pack, "_discountRate", discount);
        Set(pack, "_rewardInformations", rewards.ToList());
        return pack;
    }
}
