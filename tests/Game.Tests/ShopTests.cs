/*
 * Checks the shop side of the game through the same scripted scene commands: buying helmets in the
 * armor window, test drives, the crown and coin shop, premium packs and the temporary offer.
 * Billing is controlled by the PaymentsSucceed switches on the store and purchasing classes.
 * Several tests first show a purchase failing, then flip the switch and check that the same click
 * pays. FinishFirstRun and Die bring a session past the tutorial and to game over. Windows reads
 * the open-window line of Scene.Show. Tests that call Start twice check what the first session
 * saved, and expected times are offsets from UnbiasedTime.
 */
using System;
using System.Linq;
using Assets.Scripts.PremiumPacks;
using Assets.Scripts.Services;
using Assets.Scripts.UI.LockedChests;
using Soomla.Store;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>Armors and helmets, test drives, the crown shop, the premium packs and the temporary offer.</summary>
public class ShopTests : IClassFixture<Isolated>
{
    private readonly Isolated _game;

    public ShopTests(Isolated game)
    {
        _game = game;
    }

    /// <summary>The first session's run (the tutorial's) ends and the restart leaves the start screen.</summary>
    private static void FinishFirstRun(Scene scene)
    {
        // Callers rely on this ending on the start screen, where ArmorButton, ShopButton and
        // GoButton can be clicked.
        RunTests.StartFirstRun(scene);
        Die(scene);
        scene.Run("click GameOverScreen/_restartButtom");
        scene.Run("wait 1");
    }

    /// <summary>The hero falls off the level, and the game over shows.</summary>
    private static void Die(Scene scene)
    {
        scene.Run("wait 1");
        // Contact with a fresh object named FallTrigger kills the hero as a fall would. The
        // four-second wait lets the game over appear.
        Scene.Contact(GameController.PlayerCharacter.gameObject, new GameObject("FallTrigger"), true);
        scene.Run("wait 4");
    }

    /// <summary>The game-over screen's skin offer, which the game sets to a helmet.</summary>
    private static Assets.Scripts.UI.Components.BuySkinButton SkinButton()
    {
        // FindObjectsOfTypeAll also returns inactive objects, so the button is found while its
        // screen is hidden. Single throws unless exactly one is named BuySkinButton.
        return Resources.FindObjectsOfTypeAll<Assets.Scripts.UI.Components.BuySkinButton>().Single(b => b.name == "BuySkinButton");
    }

    private static string Windows()
    {
        // Only the first line of Scene.Show() is returned, the list of open windows, so names
        // elsewhere in the scene don't match.
        return Scene.Show().Split('\n')[0];
    }

    private static DateTime Now()
    {
        // Expected cooldown and expiry times in these tests are built as offsets from this.
        return UnbiasedTime.Instance.Now();
    }

    // The jobs

    [Fact]
    public void ArmorWindowShowsAHelmetsPriceBuysItForMoneyOnlyWhenPaidAndEquipsIt()
    {
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            scene.Run("click ArmorButton");
            scene.Run("wait 3");
            scene.Run("click ArmorWindow/Romantik");
            Assert.Contains("ArmorWindow/CurArmorName: Romantic", Scene.Show());
            Assert.Contains("ArmorWindow/ArmorPrice: $0.99", Scene.Show());
            // With payments failing, the buy click leaves index 5 locked and its store balance at
            // 0. The helmet is only worn as a preview, and closing the window puts the Knight
            // back.
            scene.Run("click BuyArmorButton");
            Assert.False(GameController.Instance.AvailableArmors[5]);
            Assert.Equal(0, StoreInventory.GetItemBalance("romantik_armor"));
            Assert.Equal("Romantik(Clone)", GameController.PlayerCharacter.name);
            scene.Run("call UIController.CloseArmor");
            Assert.Equal("Knight(Clone)", GameController.PlayerCharacter.name);

            // From here on payments succeed. The same clicks now unlock index 5, show the purchase
            // window naming the helmet and wear it.
            SoomlaStore.PaymentsSucceed = true;
            scene.Run("click ArmorButton");
            scene.Run("wait 3");
            scene.Run("click ArmorWindow/Romantik");
            scene.Run("click BuyArmorButton");
            Assert.True(GameController.Instance.AvailableArmors[5]);
            Assert.Contains("UIController/PurchaseWindow", Windows());
            Assert.Contains("UIController/FindName: Romantic", Scene.Show());
            Assert.Equal(5, GameController.Instance.CurCharIndex);
            // Reopened, the window offers the bought helmet to play, not to buy.
            scene.Run("call UIController.HidePurchaseWindow");
            scene.Run("click ArmorButton");
            scene.Run("wait 3");
            Assert.True(GameController.Instance.UIController.ArmorWindowPlayButton.gameObject.activeSelf);
            Assert.False(GameController.Instance.UIController.BuyArmorButton.gameObject.activeSelf);
        });
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            // In the next session the helmet is still owned and still worn.
            Assert.True(GameController.Instance.AvailableArmors[5]);
            Assert.Equal("Romantik(Clone)", GameController.PlayerCharacter.name);
        });
    }

    [Fact]
    public void TheHelmetsTutorialWithNoOtherHelmetToShowLeavesTheArmorWindowUsable()
    {
        _game.Start(scene =>
        {
            FinishFirstRun(scene);
            // The stage is set after the first run, so the next session starts in the helmets
            // tutorial.
            Assets.Scripts.Services.GameData.TutorialStage = Assets.Scripts.Tutorial.TutorialStage.Helmets;
        });
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            scene.Run("click _content/ArmorButton");
            scene.Run("wait 3");
            Assert.Contains("ArmorWindow", Windows());
            // With the helmets tutorial running, both the buy and play buttons must stay
            // interactable.
            Assert.True(GameController.Instance.UIController.BuyArmorButton.interactable);
            Assert.True(GameController.Instance.UIController.ArmorWindowPlayButton.interactable);
        });
    }

    [Fact]
    public void TestDriveLendsAHelmetForThreeRunsAndTakesItBack()
    {
        _game.Start(scene =>
        {
            FinishFirstRun(scene);
            // The test-drive offer is opened by a direct call rather than reached through a run.
            GameController.Instance.UIController.ShowTestDriveLine();
            Assert.Contains("UIController/TestDriveWindow", Windows());
            // The test drive rebuilds the hero: Go on the next frame finds his weapons started.
            scene.Run("call UIController.StartTestDrive 1");
            var game = GameController.Instance;
            var helmet = GameData.Characters.TestDriveCharacterId;
            // The lent helmet's index must lie between 2 and Length - 2. Its clone must be the
            // hero, and the next drive must be more than 1.9 hours away.
            Assert.InRange(helmet, 2, game.CharacterList.Length - 2);
            Assert.Equal(game.CharacterList[helmet].name + "(Clone)", GameController.PlayerCharacter.name);
            Assert.True(GameSettings.NextTestDriveTime > Now().AddHours(1.9));
            // Each pass checks that the helmet is still lent, then starts a run, dies and
            // restarts, three runs in all.
            for (var run = 0; run < 3; run++)
            {
                Assert.Equal(helmet, GameData.Characters.TestDriveCharacterId);
                scene.Run("click GoButton");
                Die(scene);
                scene.Run("click GameOverScreen/_restartButtom");
                // The third session's restart asks the age first.
                if (run == 1) scene.Run("call UIController.HideAgeRequest");
                scene.Run("wait 1");
            }
            // After the third run the helmet is taken back: id 0, not owned, zero store balance,
            // and the Knight worn again.
            Assert.Equal(0, GameData.Characters.TestDriveCharacterId);
            Assert.False(game.AvailableArmors[helmet]);
            Assert.Equal(0, StoreInventory.GetItemBalance(game.CharacterList[helmet].Id));
            Assert.Equal("Knight(Clone)", GameController.PlayerCharacter.name);
        });
    }

    [Fact]
    public void ShopSellsCrownPacksThroughBillingAndCoinsForCrowns()
    {
        _game.Start(scene =>
        {
            FinishFirstRun(scene);
            // Crowns are read first. With payments failing the first item adds nothing, and once
            // they succeed the same item adds 50.
            var crowns = (int)GameData.Resources.Crowns.Value;
            scene.Run("click ShopButton");
            Assert.Contains("ShopController/shopScreen", Windows());
            scene.Run("click ShopItem(Clone)");
            scene.Run("wait 2");
            Assert.Equal(crowns, (int)GameData.Resources.Crowns.Value);

            UnityPurchasing.PaymentsSucceed = true;
            scene.Run("click ShopItem(Clone)");
            scene.Run("wait 2");
            Assert.Equal(crowns + 50, (int)GameData.Resources.Crowns.Value);

            // ShopItem(Clone)#5 picks another item of that name, one paid in crowns. Confirming it
            // takes 10 crowns from the earlier +50, leaving crowns + 40, and gives 500 coins.
            scene.Run("click ShopItem(Clone)#5");
            Assert.Contains("BuyItemConfirmationDialog", Windows());
            scene.Run("click BuyItemConfirmationDialog/_yesButton");
            scene.Run("wait 2");
            Assert.Equal(crowns + 40, (int)GameData.Resources.Crowns.Value);
            Assert.Equal(500, (int)GameData.Resources.Coins.Value);
            Assert.Equal(500, GameController.Coins);
        });
    }

    [Fact]
    public void TempOfferAppearsAfterTwoLockedChestsAndCanBeTriedAndBought()
    {
        _game.Start(scene =>
        {
            FinishFirstRun(scene);
            // One common chest alone brings no offer. A rare one as well does, and after a run the
            // start screen's timer shows just under 48 hours left.
            GameData.LockedChests.SetGatheredLockedChestsCountByRarity(LockedChestRarity.Common, 1);
            scene.Run("wait 0.1");
            Assert.Null(PremiumPackManager.Instance.CurrentPremiumPack.Value);
            GameData.LockedChests.SetGatheredLockedChestsCountByRarity(LockedChestRarity.Rare, 1);
            scene.Run("wait 0.1");
            scene.Run("click GoButton");
            Die(scene);
            scene.Run("click GameOverScreen/_restartButtom");
            scene.Run("wait 1");
            Assert.Contains("StartMenuScreen/TempOfferButton/Timer: 47:59:", Scene.Show());

            scene.Run("click TempOfferButton");
            Assert.Contains("TempOfferWindow", Windows());
            // The offer pays 5000 coins. TryButton lends helmet 31, the Red Dragon.
            Assert.Contains("TempOfferPack/_coinsCount: 5000", Scene.Show());
            scene.Run("click TryButton");
            Assert.Equal(31, GameData.Characters.TestDriveCharacterId);
            Assert.Equal("Red Dragon(Clone)", GameController.PlayerCharacter.name);

            // With payments failing, the click leaves the offer current. Paid, the same click
            // clears the offer, adds 5000 coins, collects the Red Dragon and closes the window.
            scene.Run("click TempOfferPack");
            Assert.Equal(PremiumPackManager.TempOffer, PremiumPackManager.Instance.CurrentPremiumPack.Value);
            UnityPurchasing.PaymentsSucceed = true;
            scene.Run("click TempOfferPack");
            scene.Run("wait 2");
            Assert.Null(PremiumPackManager.Instance.CurrentPremiumPack.Value);
            Assert.Equal(5000, (int)GameData.Resources.Coins.Value);
            Assert.Contains("red_dragon_armor", GameData.Characters.Collected);
            Assert.DoesNotContain("TempOfferWindow", Windows());
        });
    }

    [Fact]
    public void TypedInputReachesNoHandlerThatRunsAfterAPurchase()
    {
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            // Both windows are opened by command, one with a typed argument, and no purchase is
            // made. No armor, no coins and no purchase window may result.
            scene.Run("call UIController.ShowPiggyPurchaseWindow");
            scene.Run("call UIController.ShowPurchaseWindow 3");
            Assert.False(GameController.Instance.AvailableArmors[1]);
            Assert.False(GameController.Instance.AvailableArmors[3]);
            Assert.Equal(0, GameController.Coins);
            Assert.DoesNotContain("PurchaseWindow", Windows());
        });
    }

    // Helmets: stars, the piggy bank, gifts

    [Fact]
    public void RedDragonIsPaidFromTheStarsOnlyWhenTheyCoverItAndEndsTheOfferBuiltAroundIt()
    {
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            // Two epic chests bring the temp offer. SetData(31) puts the Red Dragon on the
            // game-over skin button at 300 stars.
            GameData.LockedChests.SetGatheredLockedChestsCountByRarity(LockedChestRarity.Epic, 2);
            GameData.Resources.Stars.Value = 299;
            SkinButton().SetData(31);
            scene.Run("wait 0.1");
            Assert.Contains("BuySkinButton/_skinPriceLabel: 300", Scene.Show());
            Assert.Equal(PremiumPackManager.TempOffer, PremiumPackManager.Instance.CurrentPremiumPack.Value);
            // With 299 stars, one short, nothing is taken, index 31 stays locked and the
            // not-enough-stars screen opens.
            scene.Run("click BuySkinButton");
            Assert.Contains("NotEnoughCrownsScreen/screen/starsText: Not enough stars", Scene.Show());
            Assert.Equal(299, (int)GameData.Resources.Stars.Value);
            Assert.False(GameController.Instance.AvailableArmors[31]);

            // The armor window's buy button, while the Red Dragon is tried, pays the same way.
            scene.Run("call NotEnoughCrownsScreen.Hide");
            GameData.Resources.Stars.Value = 300;
            GameController.Instance.UIController.TempOfferWindow.Show();
            scene.Run("click TryButton");
            scene.Run("click ArmorButton");
            scene.Run("wait 3");
            scene.Run("click BuyArmorButton");
            // Exactly 300 covers the price: stars drop to 0 and the helmet is collected. The offer
            // built around it ends, and the starter pack moves more than 23 hours out.
            Assert.Equal(0, (int)GameData.Resources.Stars.Value);
            Assert.Contains("red_dragon_armor", GameData.Characters.Collected);
            Assert.Contains("UIController/FindName: Red Dragon", Scene.Show());
            Assert.Contains("UIController/YouFoundText: You found", Scene.Show());
            Assert.Null(PremiumPackManager.Instance.CurrentPremiumPack.Value);
            Assert.True(GameData.PremiumPacks.GetAppearanceTime("starter_pack") > Now().AddHours(23));
        });
    }

    [Fact]
    public void PiggyBankGoesToBillingAndWhenPaidBringsTwentyThousandCoins()
    {
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            // SetData(1) puts the piggy bank on the skin button. With payments failing, the click
            // unlocks nothing and pays nothing.
            SkinButton().SetData(1);
            scene.Run("click BuySkinButton");
            Assert.False(GameController.Instance.AvailableArmors[1]);
            Assert.Equal(0, GameController.Coins);

            UnityPurchasing.PaymentsSucceed = true;
            // Paid, it unlocks index 1 and puts 20000 coins in all three places: GameController,
            // GameData and the store balance.
            scene.Run("click BuySkinButton");
            Assert.True(GameController.Instance.AvailableArmors[1]);
            Assert.Contains("UIController/PurchasePiggyWindow", Windows());
            Assert.Equal(20000, GameController.Coins);
            Assert.Equal(20000, (int)GameData.Resources.Coins.Value);
            Assert.Equal(20000, StoreInventory.GetItemBalance("coins"));
        });
    }

    [Fact]
    public void AGivenHelmetIsUnlockedInTheWindowMarkedToPlayAndAGiftOfItAgainIsAlreadyInTheCollection()
    {
        _game.Start(scene =>
        {
            FinishFirstRun(scene);
            var game = GameController.Instance;
            game.ItemsManager.GiveArmor(7, false, "LockedChest");
            scene.Run("click ArmorButton");
            scene.Run("wait 3");
            var helmet = game.UIController.ArmorImages[7].transform;
            // Helmet 7, given from a locked chest, shows child 1 instead of child 0, while helmet
            // 8 still shows child 0.
            Assert.False(helmet.GetChild(0).gameObject.activeSelf);
            Assert.True(helmet.GetChild(1).gameObject.activeSelf);
            Assert.True(game.UIController.ArmorImages[8].transform.GetChild(0).gameObject.activeSelf);
            scene.Run("click ArmorWindow/Lord");
            scene.Run("click ArmorWindowPlayButton");
            // Picking Lord and pressing play wears index 7 and leaves its CharactersToPlay entry
            // false.
            Assert.Equal(7, game.CurCharIndex);
            Assert.False(game.CharactersToPlay[7]);

            game.ItemsManager.GiveArmor(9, true, "AdReward");
            Assert.Contains("UIController/YouFoundText: You found", Scene.Show());
            // A second gift of helmet 9 changes the found text to the already-collected one.
            game.ItemsManager.GiveArmor(9, true, "AdReward");
            Assert.Contains("UIController/YouFoundText: Already in the collection", Scene.Show());
        });
        // The helmet worn through the window is worn again at the next start.
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            Assert.Equal("Lord(Clone)", GameController.PlayerCharacter.name);
        });
    }

    // Test drives: interrupted, cooldowns

    [Fact]
    public void ATestDriveCutShortByQuittingIsTakenBackAtTheNextStartAndItsCooldownKept()
    {
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            // Romantik (5) is bought and worn, then a test drive replaces it. The session ends
            // with the drive still on.
            SoomlaStore.PaymentsSucceed = true;
            scene.Run("click ArmorButton");
            scene.Run("wait 3");
            scene.Run("click ArmorWindow/Romantik");
            scene.Run("click BuyArmorButton");
            GameController.Instance.UIController.ShowTestDriveLine();
            scene.Run("call UIController.StartTestDrive 2");
            Assert.NotEqual(5, GameController.Instance.CurCharIndex);
        });
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            // At the next start the drive is taken back and Romantik is worn again. Only two
            // armors are owned, so the lent one isn't kept, and the cooldown still runs beyond 1.9
            // hours.
            Assert.Equal(0, GameData.Characters.TestDriveCharacterId);
            Assert.Equal(5, GameController.Instance.CurCharIndex);
            Assert.Equal("Romantik(Clone)", GameController.PlayerCharacter.name);
            Assert.Equal(2, GameController.Instance.AvailableArmors.Count(a => a));
            Assert.True(GameController.Instance.NextTestDriveTime > Now().AddHours(1.9));
        });
    }

    [Fact]
    public void TempOfferTryButtonHidesWhileItsHelmetIsDrivenAndUntilItsCooldownEnds()
    {
        _game.Start(scene =>
        {
            // Two common chests, set before the first wait, bring the temp offer. Trying its
            // helmet sets a cooldown more than 5.9 hours out.
            GameData.LockedChests.SetGatheredLockedChestsCountByRarity(LockedChestRarity.Common, 2);
            scene.Run("wait 1");
            GameController.Instance.UIController.TempOfferWindow.Show();
            scene.Run("click TryButton");
            Assert.Equal(31, GameData.Characters.TestDriveCharacterId);
            Assert.True(GameData.PremiumPacks.NextTempOfferTestDriveTime > Now().AddHours(5.9));
            // The armor window shows the driven Red Dragon at its price in stars, which the store doesn't sell.
            scene.Run("click ArmorButton");
            scene.Run("wait 3");
            Assert.Equal("300", GameController.Instance.UIController.ArmorPrice.text);
            scene.Run("call UIController.CloseArmor");
            scene.Run("click TempOfferWindow/CloseButton");
            scene.Run("wait 2");
            // Stopping the drive doesn't end the cooldown, so the reopened window has no
            // TryButton, and Scene.Find throws for the missing name.
            GameController.Instance.StopTestDrive();
            GameController.Instance.UIController.TempOfferWindow.Show();
            Assert.Throws<ArgumentException>(() => Scene.Find("TryButton"));
            scene.Run("click TempOfferWindow/CloseButton");
            scene.Run("wait 2");
            // Moving the cooldown one second into the past brings the button back, and trying
            // works again.
            GameData.PremiumPacks.NextTempOfferTestDriveTime = Now().AddSeconds(-1);
            GameController.Instance.UIController.TempOfferWindow.Show();
            scene.Run("click TryButton");
            Assert.Equal(31, GameData.Characters.TestDriveCharacterId);
        });
    }

    // The shop's balance check

    [Fact]
    public void ACoinPackTakesItsWholePriceInCrownsAfterConfirmationAndNeverMore()
    {
        _game.Start(scene =>
        {
            RunTests.StartFirstRun(scene);
            Die(scene);
            // 35 crowns cover item #6 exactly once. No keeps all 35, the first Yes takes all 35
            // for 2000 coins, and the second Yes is refused with the not-enough-crowns screen.
            GameData.Resources.Crowns.Value = 35;
            scene.Run("call ShopController.ShowShop over");
            scene.Run("click ShopItem(Clone)#6");
            scene.Run("click BuyItemConfirmationDialog/_noButton");
            Assert.Equal(35, (int)GameData.Resources.Crowns.Value);
            scene.Run("click ShopItem(Clone)#6");
            scene.Run("click BuyItemConfirmationDialog/_yesButton");
            scene.Run("click ShopItem(Clone)#6");
            scene.Run("click BuyItemConfirmationDialog/_yesButton");
            scene.Run("wait 2");
            Assert.Equal(0, (int)GameData.Resources.Crowns.Value);
            Assert.Equal(2000, (int)GameData.Resources.Coins.Value);
            Assert.Contains("NotEnoughCrownsScreen/screen/crownsText: Not enough crowns", Scene.Show());
        });
    }

    // Premium packs: expiry, the starter and warrior packs

    [Fact]
    public void TempOfferThatRanOutWhileClosedIsGoneAtTheNextStartAndTheStarterPackFollowsADayLater()
    {
        _game.Start(scene =>
        {
            GameData.LockedChests.SetGatheredLockedChestsCountByRarity(LockedChestRarity.Common, 2);
            scene.Run("wait 0.1");
            // The offer appears with more than 47.9 hours to run. Its expiry is then moved a
            // second into the past while the session is still open.
            Assert.True(GameData.PremiumPacks.GetExpirationTime("temp_offer") > Now().AddHours(47.9));
            GameData.PremiumPacks.SetExpirationTime("temp_offer", Now().AddSeconds(-1));
        });
        _game.Start(scene =>
        {
            scene.Run("wait 0.1");
            // At the next start the expired offer is gone and unavailable. The starter pack is due
            // 24 hours out, and the 23.9 lower bound allows for elapsed seconds.
            Assert.Null(PremiumPackManager.Instance.CurrentPremiumPack.Value);
            Assert.False(GameData.PremiumPacks.IsAvailable("temp_offer"));
            Assert.InRange(GameData.PremiumPacks.GetAppearanceTime("starter_pack"), Now().AddHours(23.9), Now().AddHours(24));
            GameData.PremiumPacks.SetAppearanceTime("starter_pack", Now().AddSeconds(-1));
        });
        _game.Start(scene =>
        {
            scene.Run("wait 0.1");
            // With that time moved into the past, the third session's current pack is the starter
            // pack. Activating the pack list shows StarterPack alone, offering 50 crowns.
            Assert.Equal("starter_pack", PremiumPackManager.Instance.CurrentPremiumPack.Value.ProductId);
            var packs = Resources.FindObjectsOfTypeAll<Assets.Scripts.UI.Components.PremiumPacksController>()[0];
            packs.gameObject.SetActive(true);
            Assert.Equal(new[] { "StarterPack" }, packs.GetComponentsInChildren<Assets.Scripts.UI.Components.PremiumPack>(false).Select(p => p.name));
            Assert.Contains("StarterPack/_crownsCount: 50", Scene.Show());
        });
    }

    [Fact]
    public void APaidPackRetiresTheStarterPackAndBringsTheWarriorPackADayLaterUntilItsHelmetIsOwned()
    {
        _game.Start(scene =>
        {
            GameData.LockedChests.SetGatheredLockedChestsCountByRarity(LockedChestRarity.Common, 2);
            scene.Run("wait 0.1");
            // Paying for the temp offer retires the starter pack and schedules the warrior pack a
            // day out.
            UnityPurchasing.PaymentsSucceed = true;
            GameController.Instance.UIController.TempOfferWindow.Show();
            scene.Run("click TempOfferPack");
            scene.Run("wait 2");
            Assert.False(GameData.PremiumPacks.IsAvailable("starter_pack"));
            Assert.InRange(GameData.PremiumPacks.GetAppearanceTime("warrior_pack"), Now().AddHours(23.9), Now().AddHours(24));
            Assert.Null(PremiumPackManager.Instance.CurrentPremiumPack.Value);

            GameData.PremiumPacks.SetAppearanceTime("warrior_pack", Now().AddSeconds(-1));
            scene.Run("wait 0.1");
            // Once the warrior pack is current, giving helmet 12 ends it and makes it unavailable.
            Assert.Equal("warrior_pack", PremiumPackManager.Instance.CurrentPremiumPack.Value.ProductId);
            GameController.Instance.ItemsManager.GiveArmor(12, false, "LockedChest");
            scene.Run("wait 0.1");
            Assert.Null(PremiumPackManager.Instance.CurrentPremiumPack.Value);
            Assert.False(GameData.PremiumPacks.IsAvailable("warrior_pack"));
        });
    }
}
