// The tower, roulette, ads and settings jobs' scene values: the tower screen's levels and its buttons, the old UI's tower and
// roulette buttons, the roulette's arrow, the ad reward windows and buttons, the pause button, the music, the settings' and
// language window's labels and buttons.
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Services;
using Assets.Scripts.Tutorial;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Windows;
using Assets.Scripts.UI.Windows.RewardWindows;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public partial class Scene
{
    partial void BuildTowerAndSettings()
    {
        var ui = (UIController)_sceneObjects[typeof(UIController)];
        var tutorial = _sceneObjects[typeof(TutorialController)];

        // The spell tower's screen: a level a scroll (AllScrolls[1..8]), each built for stars, then its scroll selected. The
        // tower tutorial builds the first level, raises the hidden new-spell window's "tap to start", then takes the first
        // level's scroll for free.
        var towerWindow = (TowerUpgradeWindow)_sceneObjects[typeof(TowerUpgradeWindow)];
        var window = Placeholder("_window", towerWindow.transform);
        window.SetActive(false);
        Set(towerWindow, "_window", window);
        Set(towerWindow, "_blocks", Enumerable.Range(1, GameSettings.TowerLevelPrices.Length).Select(i =>
        {
            var block = Placeholder("Level" + i, window.transform).AddComponent<TowerUpgradeWindowBlock>();
            Set(block, "_scrollInd", i);
            Set(block, "_towerUpgradeWindow", towerWindow);
            var build = Wired(block.transform, "_priceObject", towerWindow.BuildNewLevel);
            var select = Wired(block.transform, "_selectButton", block.SelectButtonOnclick);
            Set(block, "_priceObject", build.gameObject);
            Set(block, "_selectButton", select.gameObject);
            Set(block, "_selectedButton", Wired(block.transform, "_selectedButton", block.SelectedButtonOnclick).gameObject);
            if (i > 1) return block;
            Set(tutorial, "_buildTowerLevelButton", build);
            Set(tutorial, "_getFreeSpellContainer", block.gameObject);
            Set(tutorial, "_getFreeSpellButton", select);
            return block;
        }).ToArray());
        var newSpell = Placeholder("_tempSpellWindow", towerWindow.transform);
        newSpell.SetActive(false);
        Set(towerWindow, "_tempSpellWindow", newSpell);
        Set(tutorial, "_tapToStart", Localized(newSpell.transform, "TapToStart", "Tap to start"));
        var startMenu = _sceneObjects[typeof(StartMenuScreen)].transform;
        Set(tutorial, "_openTowerScreenButton", Wired(startMenu, "TowerButton", towerWindow.Show));
        Set(tutorial, "_closeTowerScreenButton", Wired(window.transform, "CloseButton", towerWindow.Hide));

        // The old UI's coin tower button (shown from the fifth session), the ways to the roulette house (its button and the
        // game over's win-prize banner) and the house's buttons, in its window.
        var roulette = (RouletteHouseScript)_sceneObjects[typeof(RouletteHouseScript)];
        ui.UpgradeTowerButton = Wired(ui.transform, "UpgradeTowerButton", ui.TowerUpgrade);
        ui.UpgradeTowerButton.gameObject.SetActive(false);
        ui.ChestButtonDinamic = Wired(ui.transform, "ChestButton", roulette.GoToHouse);
        ui.WinPrizeLine.AddComponent<Button>().onClick.AddListener(roulette.GoToHouse);
        ui.RouletteHouseWindow = Placeholder("RouletteHouseWindow", ui.transform).GetComponent<Image>();
        ui.RouletteHouseWindow.gameObject.SetActive(false);
        var house = ui.RouletteHouseWindow.transform;
        ui.SetPriseseButton = Wired(house, "SetPriseseButton", roulette.SetPrises);
        ui.RollArrowButton = Wired(house, "RollArrowButton", roulette.RollArrow);
        ui.GetPriseButton = Wired(house, "GetPriseButton", roulette.GetPrise);
        ui.CloseRouletteHouse = Wired(house, "CloseRouletteHouse", roulette.CloseHouse);
        ui.RerollButton = Wired(house, "RerollButton", () => ui.ShowRewardedAd("reroll"));
        ui.GetCoinRoulettButton = Wired(house, "GetCoinRoulettButton", () => ui.ShowRewardedAd("gold"));
        foreach (var button in house.GetComponentsInChildren<Button>(true)) button.gameObject.SetActive(false);
        var arrow = (GamblingArrow)_sceneObjects[typeof(GamblingArrow)];
        arrow.RollSpeed = 720f;
        arrow.DecelerationSpeed = 360f;
        arrow.SoundDist = 30f;

        // The old UI's coins for an ad: its own small window, apart from the newer ad reward window.
        ui.AdRewardWindow = Placeholder("AdRewardWindow", ui.transform).GetComponent<Image>();
        ui.AdRewardWindow.gameObject.SetActive(false);
        ui.CloseAdReward = Wired(ui.AdRewardWindow.transform, "CloseAdReward", ui.HideAdReward);
        // The newer one: coins (50-100 mostly, else 200-300), or now and then a helmet not yet owned.
        var adReward = (AdRewardWindow)_sceneObjects[typeof(AdRewardWindow)];
        Set(adReward, "_rewards", new List<RewardInformation> { Reward(ResourceType.Coins, 50, 100, 50, 50), Reward(ResourceType.Coins, 200, 300, 50, 50) });
        var coinsLabel = Placeholder("CoinsLabel", adReward.transform).AddComponent<TextResourceLabel>();
        Set(coinsLabel, "_resourceType", ResourceType.Coins);
        Set(adReward, "_rewardLabels", new List<ResourceLabel> { coinsLabel });
        Set(adReward, "_rewardSpawnInterval", 0.2f);
        Set(adReward, "_closeButtonDelay", 1f);
        Set(adReward, "_rewardsSpawnDelay", 0.5f);
        Set(adReward, "_firstRewardDroprate", 80);
        Set(adReward, "_helmetsDroprate", 10f);
        Set(adReward, "_helmetRewards", new[] { 2, 3, 4 }.Select(i => HelmetAdReward(Heroes[i, 1], 10)).ToList());
        Set(adReward, "_closeButton", Clickable<ButtonComponent>("_closeButton", adReward.transform));
        var watchAd = Clickable<WatchAdButton>("WatchAdButton", _sceneObjects[typeof(GameOverScreen)].transform);
        Set(watchAd, "_format", "{0:00}:{1:00}:{2:00}");
        Set(_sceneObjects[typeof(GameOverScreen)], "_watchAdButton", watchAd);
        var freeChest = Clickable<WatchAdButton>("FreeChestButton", _sceneObjects[typeof(NotEnoughCrownsScreen)].transform);
        freeChest.gameObject.SetActive(false);
        Set(freeChest, "_format", "{0:00}:{1:00}:{2:00}");
        Set(_sceneObjects[typeof(NotEnoughCrownsScreen)], "_freeChest", freeChest);

        // Settings: the pause button opens them in a run; the music; the windows' labels (keys of WIllLocalTexts) and close buttons.
        Add<MusicScript>();
        Clickable<PauseButton>("PauseButton", null);
        var settings = _sceneObjects[typeof(SettingsWindow)].transform;
        foreach (var key in new[] { "Settings", "Sound", "Music", "Blood", "Orientation", "Cloud save", "Language", "Restore purchases", "Credits", "Privacy policy", "Rate us", "Follow us" })
            Localized(settings, key.Replace(" ", "") + "Label", key);
        Wired(settings, "CloseButton", ui.HideSettings);
        var language = _sceneObjects[typeof(LanguageWindow)].transform;
        Localized(language, "Title", "Language");
        foreach (var name in new[] { "English", "Russian" }) Localized(Wired(language, name + "Button", () => ui.SetLanguage(name)).transform, "Label", name);
        Wired(language, "CloseButton", ui.HideLanguageWindow);
        Localized(_sceneObjects[typeof(CreditsWindow)].transform, "Title", "Credits");
        Wired(_sceneObjects[typeof(CreditsWindow)].transform, "CloseButton", ui.HideCreditsWindow);
        // The tower's sign in the world.
        var sign = Placeholder("Sign", _sceneObjects[typeof(Assets.Scripts.HeroTower.HeroTower)].transform);
        sign.AddComponent<TextMeshPro>().text = "Tower";
        sign.AddComponent<TextMeshLocalizator>();
    }

    /// <summary>A button that does what the scene wires to it.</summary>
    private static Button Wired(Transform parent, string name, UnityAction onClick)
    {
        var button = Placeholder(name, parent).AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>A label whose text is a localization key.</summary>
    private static TextMeshProUGUI Localized(Transform parent, string name, string key)
    {
        var label = Placeholder(name, parent);
        var text = label.AddComponent<TextMeshProUGUI>();
        text.text = key;
        label.AddComponent<TextLocalizator>();
        return text;
    }

    private static HelmetReward HelmetAdReward(string id, int droprate)
    {
        var reward = new HelmetReward();
        Set(reward, "_helmetId", id);
        Set(reward, "_droprate", droprate);
        return reward;
    }
}
