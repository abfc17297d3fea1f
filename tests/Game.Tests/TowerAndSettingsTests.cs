/*
 * Drives the game through scripted scene commands across several starts that share one Isolated
 * fixture. It checks the hero tower's coin and star floors, the roulette house's price, spin,
 * reroll and coin ad, the game-over reward ad, and the settings and language choices. Each test
 * passes _game.Start one lambda per session, in order. An early session plants coins, stars or a
 * session count. Later lambdas check that purchases and choices reached the live objects and are
 * still there at the next start. A purchase is checked in GameController.Coins, the store
 * inventory balance and GameData.Resources together, so a change to only one of them fails.
 */
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Localization;
using Assets.Scripts.Services;
using Assets.Scripts.Tutorial;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Windows;
using Assets.Scripts.UI.Windows.RewardWindows;
using Soomla.Store;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>The towers, the roulette house, ads for rewards, settings and language.</summary>
public class TowerAndSettingsTests : IClassFixture<Isolated>
{
    /// <summary>
    /// The fixture shared by every test in this class through IClassFixture; each test hands it its
    /// session lambdas one after another.
    /// </summary>
    private readonly Isolated _game;

    public TowerAndSettingsTests(Isolated game)
    {
        _game = game;
    }

    /// <summary>The first session: the tutorial, the intro and the first run's start; the player's purse for the next start.</summary>
    private static void FirstSession(Scene scene, int coins, int stars)
    {
        // Coins go into the store inventory and stars straight into GameData before the
        // tutorial-end trigger, so the purse is set when the intro runs; the waits let each screen
        // appear before its GoButton is clicked.
        scene.Run("wait 1");
        StoreInventory.GiveItem("coins", coins);
        GameData.Resources.Stars.Value = stars;
        scene.Run("trigger Knight(Clone) TutorialEnd");
        scene.Run("wait 2");
        scene.Run("click GoButton");
        scene.Run("wait 3");
        scene.Run("click GoButton");
    }

    private static string Label(string path)
    {
        // Reads the rendered TextMeshPro text of the object found by path, so assertions compare
        // what the player sees in the current language.
        return Scene.Find(path).GetComponent<TMP_Text>().text;
    }

    // Jobs

    [Fact]
    public void TheHeroTowerGrowsAFloorForCoinsAndUnlocksItsIntroBlock()
    {
        _game.Start(scene =>
        {
            // This session buys nothing: it only leaves 250 coins and the session count the next
            // start needs to show the tower button.
            FirstSession(scene, 250, 0);
            // The tower's button shows from the fifth session on.
            GameSettings.GameSessionsAmount.Value = 5;
        });
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            var ui = GameController.Instance.UIController;
            // With a price of 100 against 250 coins, the click leaves 250 - 100 = 150 in all three
            // coin stores, one floor in the tower and level 1, and the next floor's price becomes
            // 150.
            Assert.Equal("100", ui.TowerUpgradePrice.text);
            scene.Run("click UpgradeTowerButton");
            scene.Run("wait 2");
            Assert.Single(ui.HeroTower.Tower);
            Assert.Equal(1, (int)GameData.Tower.CurrentLevel.Value);
            Assert.Equal(150, GameController.Coins);
            Assert.Equal(150, StoreInventory.GetItemBalance("coins"));
            Assert.Equal("150", ui.TowerUpgradePrice.text);
            scene.Run("click GoButton");
            // Starting the run after the first floor puts the first unlockable block at the start
            // of the level.
            Assert.Equal("UnlockableBlock1(Clone)", GameController.Instance.LevelController.IntroBlock.name);
        });
        // A third start reads the floor, the shown price and the coins back after a restart, not
        // just from memory.
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            Assert.Single(GameController.Instance.HeroTower.Tower);
            Assert.Equal("150", GameController.Instance.UIController.TowerUpgradePrice.text);
            Assert.Equal(150, (int)GameData.Resources.Coins.Value);
        });
    }

    [Fact]
    public void TheRouletteHouseTakesItsPriceSpinsAndGivesTheArmorItStopsOn()
    {
        // 100 coins exactly covers the house's price, so nothing is left once it is paid.
        _game.Start(scene => FirstSession(scene, 100, 0));
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            scene.Run("click ChestButton");
            scene.Run("click SetPriseseButton");
            // Paying empties the game counter, the store balance and the saved resource at the
            // same moment.
            Assert.Equal(0, GameController.Coins);
            Assert.Equal(0, StoreInventory.GetItemBalance("coins"));
            Assert.Equal(0, (int)GameData.Resources.Coins.Value);
            scene.Run("click RollArrowButton");
            // Six seconds let the arrow stop before the prize is taken.
            scene.Run("wait 6");
            scene.Run("click GetPriseButton");
            var game = GameController.Instance;
            // The armor won is at index 2 or later in CharacterList, and the store holds exactly
            // one of its item.
            Assert.True(game.CurCharIndex >= 2);
            Assert.Equal(1, StoreInventory.GetItemBalance(game.CharacterList[game.CurCharIndex].Id));
            // Taking the prize opens the purchase window on top and takes the hero out of the
            // roulette house.
            Assert.Contains("UIController/PurchaseWindow", Scene.Show().Split('\n')[0]);
            Assert.False(game.LevelController.IsInRouletteHouse);
        });
    }

    [Fact]
    public void AWatchedAdOnTheGameOverScreenOpensTheRewardChestWhoseCoinsFlyToThePurse()
    {
        _game.Start(scene =>
        {
            // A player at the eleventh session (when the game-over screen offers the ad), its tutorials done, its best beaten rarely.
            FirstSession(scene, 0, 0);
            GameSettings.GameSessionsAmount.Value = 11;
            GameData.Highscore = 1000;
            GameData.IsQuestsTutorialComplete = true;
            GameData.Tutorial.IsReviveUsed = true;
        });
        _game.Start(scene =>
        {
            // The ad chest holds coins, not its occasional helmet.
            Random.InitState(1);
            // The run starts, the hero falls, the revive is declined, and the waits let the
            // game-over screen settle before the ad.
            scene.Run("wait 6");
            scene.Run("click GoButton");
            scene.Run("wait 1");
            scene.Run("trigger Knight(Clone) FallTrigger");
            scene.Run("wait 2");
            scene.Run("call ReviveOffer.NoButtonOnClick");
            scene.Run("wait 2");
            // Coins are sampled right before the ad so the checks see only the ad's reward,
            // whatever the run picked up.
            var coins = GameController.Coins;
            scene.Run("click WatchAdButton");
            scene.Run("wait 3");
            Assert.Contains("AdRewardWindow", Scene.Show().Split('\n')[0]);
            // The reward is read from the window's label and must be at least 50; the game counter
            // and the saved resource must each grow by exactly that amount.
            var reward = Scene.Find("AdRewardWindow/CoinsLabel").GetComponent<TextResourceLabel>().Value;
            Assert.True(reward >= 50);
            Assert.Equal(coins + reward, GameController.Coins);
            Assert.Equal(coins + reward, (int)GameData.Resources.Coins.Value);
            // FindObjectsOfTypeAll also returns inactive objects, which is needed because the
            // watched button is now hidden; it must also no longer be full.
            var button = Resources.FindObjectsOfTypeAll<WatchAdButton>().Single(b => b.name == "WatchAdButton");
            Assert.False(button.gameObject.activeSelf);
            Assert.False(button.IsFull);
            // The roulette house shares the cooldown: no coin ad of its own.
            scene.Run("click AdRewardWindow/_closeButton");
            scene.Run("click GameOverScreen/_restartButtom");
            scene.Run("click ChestButton");
            Assert.False(GameController.Instance.UIController.GetCoinRoulettButton.gameObject.activeSelf);
        });
    }

    [Fact]
    public void ThePauseButtonOpensTheSettingsWhoseChoicesAreKeptForTheNextStart()
    {
        _game.Start(scene =>
        {
            FirstSession(scene, 0, 0);
            scene.Run("click PauseButton");
            // Opening the settings pauses the game by setting the time scale to 0; closing them
            // restores it to 1.
            Assert.Equal(0f, Time.timeScale);
            Assert.Contains("SettingsWindow", Scene.Show().Split('\n')[0]);
            // Each click flips one setting from its default: sound, music and blood all end up
            // off.
            scene.Run("click _soundToggle");
            scene.Run("click _musicToggle");
            scene.Run("click _bloodToggle");
            Assert.True(GameController.IsNoBlood);
            Assert.False(MusicScript.Instance.enabled);
            scene.Run("click SettingsWindow/CloseButton");
            Assert.Equal(1f, Time.timeScale);
            Assert.DoesNotContain("SettingsWindow", Scene.Show().Split('\n')[0]);
        });
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            // The next start restores all three choices, and the sound and blood toggles show off
            // (State false) when the window reopens.
            Assert.True(GameData.Settings.IsSoundsTurnedOff);
            Assert.False(MusicScript.Instance.enabled);
            Assert.True(GameController.IsNoBlood);
            scene.Run("click PauseButton");
            Assert.False(Scene.Find("SettingsWindow/_soundToggle").GetComponent<ToggleComponent>().State.Value);
            Assert.False(Scene.Find("SettingsWindow/_bloodToggle").GetComponent<ToggleComponent>().State.Value);
            scene.Run("click _creditsButton");
            // The credits open from the settings and take the top of the window stack.
            Assert.Contains("CreditsWindow", Scene.Show().Split('\n')[0]);
        });
    }

    [Fact]
    public void ChoosingALanguageInTheSettingsChangesTheTextsShownAndIsKept()
    {
        _game.Start(scene =>
        {
            FirstSession(scene, 0, 0);
            scene.Run("click PauseButton");
            Assert.Equal("Sound", Label("SettingsWindow/SoundLabel"));
            scene.Run("click _languageButton");
            scene.Run("click RussianButton");
            // The label changes at once in the open window and on the hero tower's sign outside
            // it.
            Assert.Equal("Звук", Label("SettingsWindow/SoundLabel"));
            Assert.Equal("Башня", Label("HeroTower/Sign"));
        });
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            // The next start reads the kept language and renders the sign in it without the
            // settings being opened.
            Assert.Equal("Russian", LocalizationText.Language.Value);
            Assert.Equal("Башня", Label("HeroTower/Sign"));
        });
    }

    // Towers: prices, the spell tower's stars and scrolls

    [Fact]
    public void TheCoinTowerCostsMoreEachFloorAndTooFewCoinsBuyNothing()
    {
        // 120 coins pay for the 100 floor but not the next one at 150, leaving 120 - 100 = 20.
        _game.Start(scene => FirstSession(scene, 120, 0));
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            // The tower button shows from the fifth session on, and only when the coins cover the price: the game's own calls here.
            var ui = GameController.Instance.UIController;
            ui.TowerUpgrade();
            scene.Run("wait 2");
            Assert.Equal(20, GameController.Coins);
            Assert.Equal("150", ui.TowerUpgradePrice.text);
            ui.TowerUpgrade();
            // The second call, with 20 coins against 150, only shows the need-gold text; coins,
            // level and tower floors are unchanged.
            Assert.True(ui.NeedGoldText.gameObject.activeSelf);
            Assert.Equal(20, GameController.Coins);
            Assert.Equal(1, (int)GameData.Tower.CurrentLevel.Value);
            Assert.Single(ui.HeroTower.Tower);
        });
    }

    [Fact]
    public void TheSpellTowerBuildsALevelForStarsAndOffersItsScroll()
    {
        // 25 stars pay for level 1 at 10, leaving 15, which is too few for level 2.
        _game.Start(scene => FirstSession(scene, 0, 25));
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            scene.Run("click TowerButton");
            Assert.Equal("10", Label("Level1/_priceText"));
            scene.Run("click Level1/_priceObject");
            scene.Run("wait 2");
            Assert.Equal(15, (int)GameData.Resources.Stars.Value);
            Assert.Equal(1, (int)GameData.Tower.CurrentLevel.Value);
            Assert.Single(GameController.Instance.HeroTower.Tower);
            // A level built with stars moves the coin price to 150, just as a coin floor does.
            Assert.Equal("150", GameController.Instance.UIController.TowerUpgradePrice.text);
            Assert.DoesNotContain("TowerUpgradeWindow", Scene.Show().Split('\n')[0]);

            // The built level leaves the intro screen on: the window opens again from the game's own call.
            UnityEngine.Object.FindObjectsOfType<TowerUpgradeWindow>().Single().Show();
            scene.Run("click Level2/_priceObject");
            // Level 2 cannot be paid with 15 stars: the crowns screen opens and the stars stay at
            // 15.
            Assert.Contains("NotEnoughCrownsScreen", Scene.Show().Split('\n')[0]);
            Assert.Equal(15, (int)GameData.Resources.Stars.Value);
            var scrolls = ScrollsController.ScrollsInst;
            // Selecting level 1's scroll makes AllScrolls[1] current; pressing its selected button
            // switches back to AllScrolls[0].
            scene.Run("click Level1/_selectButton");
            Assert.Same(scrolls.AllScrolls[1], scrolls.CurScroll);
            scene.Run("click Level1/_selectedButton");
            Assert.Same(scrolls.AllScrolls[0], scrolls.CurScroll);
        });
    }

    [Fact]
    public void TheTowerTutorialBuildsTheFirstLevelOutlivesAnExitAtItsTapAndEndsWithTheFreeScroll()
    {
        _game.Start(scene =>
        {
            // Ten stars exactly cover level 1's price of 10, and the session count and finished
            // quests tutorial put the player at the tower tutorial.
            FirstSession(scene, 0, 10);
            GameSettings.GameSessionsAmount.Value = 5;
            GameData.IsQuestsTutorialComplete = true;
        });
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            scene.Run("click TowerButton");
            scene.Run("click _content/_priceObject");
            Assert.Equal(1, (int)GameData.Tower.CurrentLevel.Value);
            scene.Run("wait 3");
            // Only a tap whose one hit is the blocker ends the step: a tap on nothing leaves it waiting.
            scene.Run("tap");
            // The step is still waiting at TowerWatchNewSpell when this session ends, which is the
            // exit the test outlives.
            Assert.Equal(TutorialStage.TowerWatchNewSpell, GameData.TutorialStage);
        });
        _game.Start(scene =>
        {
            // The next start resumes at TowerGetFreeSpell instead of replaying the watch step;
            // selecting the free scroll then ends the tutorial with stage None.
            Assert.Equal(TutorialStage.TowerGetFreeSpell, GameData.TutorialStage);
            scene.Run("wait 1");
            scene.Run("click TowerButton");
            scene.Run("click Level1/_selectButton");
            Assert.Same(ScrollsController.ScrollsInst.AllScrolls[1], ScrollsController.ScrollsInst.CurScroll);
            Assert.Equal(TutorialStage.None, GameData.TutorialStage);
        });
    }

    // The roulette house: its price, the coin ad and its cooldown, the reroll

    [Fact]
    public void WithoutItsPriceTheHouseOffersACoinAdWhoseCooldownAllAdButtonsShareAndKeep()
    {
        _game.Start(scene => FirstSession(scene, 50, 0));
        _game.Start(scene =>
        {
            scene.Run("wait 6");
            var ui = GameController.Instance.UIController;
            scene.Run("click ChestButton");
            // 50 coins against a price of 100 show as 50/100.
            Assert.Equal("50/100", ui.SetPriseBarText.text);
            // Short of the price the house shows no spin button; spinning all the same buys nothing.
            Assert.False(ui.SetPriseseButton.gameObject.activeSelf);
            // SetPrises is called directly because its button is hidden, and it must charge
            // nothing.
            GameController.Instance.RouletteHouse.SetPrises();
            Assert.True(ui.NeedGoldText.gameObject.activeSelf);
            Assert.False(ui.RollArrowButton.gameObject.activeSelf);
            Assert.Equal(50, GameController.Coins);

            scene.Run("click GetCoinRoulettButton");
            scene.Run("wait 1");
            // The coin ad adds 50, so 50 + 50 = 100 reaches the price: the spin button appears and
            // the ad button hides.
            Assert.Equal(100, GameController.Coins);
            scene.Run("click CloseAdReward");
            Assert.True(ui.SetPriseseButton.gameObject.activeSelf);
            Assert.False(ui.GetCoinRoulettButton.gameObject.activeSelf);
            // NextAdTime more than 170 seconds ahead of UnbiasedTime shows the cooldown has
            // started; every WatchAdButton, hidden ones included, reports not full.
            Assert.True(GameSettings.NextAdTime.Value > UnbiasedTime.Instance.Now().AddSeconds(170));
            Assert.All(Resources.FindObjectsOfTypeAll<WatchAdButton>(), button => Assert.False(button.IsFull, button.name));
        });
        _game.Start(scene =>
        {
            scene.Run("wait 6");
            scene.Run("click ChestButton");
            var ui = GameController.Instance.UIController;
            // In the next start the cooldown is still running, so the house shows its progress bar
            // instead of the ad button.
            Assert.False(ui.GetCoinRoulettButton.gameObject.activeSelf);
            Assert.True(ui.GetCoinsRoulettBar.gameObject.activeSelf);
        });
    }

    [Fact]
    public void ARerollForAnAdSpinsAgainAndOnlyTheLastStopIsWon()
    {
        _game.Start(scene => FirstSession(scene, 100, 0));
        _game.Start(scene =>
        {
            scene.Run("wait 6");
            var ui = GameController.Instance.UIController;
            scene.Run("click ChestButton");
            scene.Run("click SetPriseseButton");
            scene.Run("click RollArrowButton");
            scene.Run("wait 6");
            // A reroll button appears once the first spin stops.
            Assert.True(ui.RerollButton.gameObject.activeSelf);
            scene.Run("click RerollButton");
            scene.Run("wait 0.5");
            // Half a second into the new spin the prize button is hidden, so the first stop cannot
            // be taken.
            Assert.False(ui.GetPriseButton.gameObject.activeSelf);
            scene.Run("wait 6");
            scene.Run("click GetPriseButton");
            // Exactly two owned armors after a single prize means the first stop gave nothing;
            // coins stay at 0 because the reroll cost an ad, not coins.
            Assert.Equal(2, GameController.Instance.AvailableArmors.Count(owned => owned));
            Assert.Equal(0, GameController.Coins);
        });
    }

    // Settings and language

    [Fact]
    public void AClosedWindowsTextsFollowALanguageChosenMeanwhile()
    {
        _game.Start(scene =>
        {
            // Runs in a single start without FirstSession: the pause button opens the settings
            // from the very first session.
            scene.Run("wait 1");
            scene.Run("click PauseButton");
            scene.Run("click _creditsButton");
            // The credits window is closed before the language changes, so its Russian title shows
            // that reopening a window picks up the new language.
            Assert.Equal("Credits", Label("CreditsWindow/Title"));
            scene.Run("click CreditsWindow/CloseButton");
            scene.Run("click _languageButton");
            scene.Run("click RussianButton");
            scene.Run("click _creditsButton");
            Assert.Equal("Авторы", Label("CreditsWindow/Title"));
        });
    }
}
