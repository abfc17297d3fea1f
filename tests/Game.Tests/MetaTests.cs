/*
 * Each test runs one or more sessions through the shared Isolated fixture: a Start call runs a
 * session from launch, and what one session saves through GameData, GameSettings or PlayerPrefs is
 * what the next one loads, so a first session often only prepares the save. Inside a session,
 * scene.Run feeds scripted commands (wait, click, tap, trigger, collide, call). The assertions
 * then read saved values, lines of the Scene.Show text that pair an object's path with its label,
 * and static counts such as GameController.Coins. Timing checks compare saved times against
 * UnbiasedTime's clock, with a few seconds of slack for the waits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Scripts.DailyQuests;
using Assets.Scripts.Game;
using Assets.Scripts.Player.Weapons;
using Assets.Scripts.PushNotificationsSystem;
using Assets.Scripts.Services;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.LockedChests;
using Assets.Scripts.UI.Windows.RewardWindows;
using Soomla.Store;
using UnityEngine;
using Xunit;
using PlayerPrefs = UnityEngine.PlayerPrefs;

/// <summary>The king's chest, the locked chests, the daily quests, the version and migration notices.</summary>
public class MetaTests : IClassFixture<Isolated>
{
    private readonly Isolated _game;

    public MetaTests(Isolated game)
    {
        _game = game;
    }

    /// <summary>A player past the first session (and today's intro): the next start opens at the start screen.</summary>
    private static void PastTutorial(int sessions = 1)
    {
        // Sessions is the count already played: the version test passes 2 so that its following
        // start is the third, whose restart asks the age.
        GameSettings.GameSessionsAmount.Value = sessions;
        // The intro time is set a day ahead on the ordinary clock, so no intro is due on the next
        // start.
        PlayerPrefs.SetString("NextIntroTime", DateTime.Now.AddDays(1).ToString());
    }

    private static string Windows()
    {
        // Only the dump's first line is searched, which is where the tests look for open windows
        // such as NotEnoughCrownsScreen. A name that appears only in a later label line does not
        // count.
        return Scene.Show().Split('\n')[0];
    }

    private static DateTime Now()
    {
        // Saved times are compared against this clock rather than DateTime.Now, which only
        // PastTutorial's intro time uses.
        return UnbiasedTime.Instance.Now();
    }

    private static ChestSlot.SlotState Slot(int index)
    {
        return GameData.LockedChests.GetChestSlotState(index).Value;
    }

    /// <summary>A chest stored in a slot as a run hands it over.</summary>
    private static void Store(LockedChestRarity rarity)
    {
        // Storing through the panel fills slots in order without playing a run: the tests expect
        // the first call's chest in slot 0 and the second's in slot 1.
        ChestPanel.Instance.SetNewChest(rarity, null);
    }

    private static ChestSlot SlotView(int index)
    {
        // The index follows the panel's Slots order, which the tests match to the saved slot
        // indexes.
        return ChestPanel.Instance.Slots.ElementAt(index);
    }

    private static void Tap(ButtonComponent button)
    {
        // This runs the click listeners directly: the stub's UnityEvent.Invoke calls each one
        // without checking interactable, visibility or any raycast.
        button.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
    }

    // The jobs

    [Fact]
    public void KingsChestGivesItsCoinsDoublesThemForAnAdAndSchedulesTheNextChest()
    {
        // The first Start only prepares the save, so the second session launches with the tutorial
        // behind it.
        _game.Start(scene => PastTutorial());
        _game.Start(scene =>
        {
            scene.Run("wait 6");
            scene.Run("click ShopButton");
            scene.Run("click KingRewardButton");
            scene.Run("wait 3");
            Assert.Contains("KingsChestWindow/CoinsLabel/_label: 100", Scene.Show());
            Assert.Equal(100, (int)GameData.Resources.Coins);
            Assert.Equal(1, GameSettings.KingChestsAmount.Value);
            // The next chest is due 180 seconds after this one; the lower bound leaves room for
            // the three seconds waited and the time the steps take.
            Assert.InRange((GameData.NextGiftTime.Value - Now()).TotalSeconds, 170, 180);
            Assert.Contains("KingsChestWindow/_nextRewardTimeLabel: 3 minutes", Scene.Show());

            // A second tap before the ad shows doubles the coins only once.
            var watchAd = Scene.Find("KingsChestWindow/_watchAdButton").GetComponent<ButtonComponent>();
            Tap(watchAd);
            Tap(watchAd);
            scene.Run("wait 3");
            // 200 is 100 doubled once; anything higher would mean the second tap also paid.
            Assert.Equal(200, (int)GameData.Resources.Coins);
            // The saved coins and GameController.Coins are checked together, so the two counts
            // must move in step.
            Assert.Equal(200, GameController.Coins);

            scene.Run("click KingsChestWindow/_closeButton");

            // The next chest isn't due: the button is a countdown that doesn't open the window.
            scene.Run("wait 3");
            // Three seconds after closing, the 180-second wait is far from over, so the click
            // neither opens the window nor counts a chest.
            scene.Run("click KingRewardButton");
            scene.Run("wait 3");
            Assert.DoesNotContain("KingsChestWindow", Windows());
            Assert.Equal(1, GameSettings.KingChestsAmount.Value);
        });
    }

    [Fact]
    public void ALockedChestMetInARunFillsASlotThenUnlocksAndOpensToANewHelmetAndStars()
    {
        _game.Start(scene => PastTutorial());
        _game.Start(scene =>
        {
            // The first chest is offered only after forty seconds of the session, as the spawner
            // test shows.
            scene.Run("wait 40");
            scene.Run("click GoButton");
            scene.Run("wait 0.5");
            // BlockTrigger is passed first; touching the tutorial chest then stores it in slot 0.
            scene.Run("trigger Knight(Clone) BlockTrigger");
            scene.Run("collide Knight(Clone) LockedChestTutorial(Clone)");
            Assert.Equal(ChestSlot.SlotState.Occupied, Slot(0));
            Assert.Equal(LockedChestRarity.Tutorial, GameData.LockedChests.GetLockedChestRarityBySlotIndex(0));
            Assert.Equal(1, GameData.LockedChests.GetGatheredLockedChestsCountByRarity(LockedChestRarity.Tutorial));
        });
        // A new session shows the stored chest in its slot on the start screen.
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            Assert.Contains("ChestSlot(Clone)/_occupiedTitle: Unlock", Scene.Show());
            scene.Run("click ChestSlot(Clone)");
            scene.Run("wait 1");
            Assert.Contains("ChestWindow/_mainTitle: Gift Chest", Scene.Show());
            scene.Run("click ChestWindow/_unlockButton");
            Assert.Equal(ChestSlot.SlotState.UnlockInProgress, Slot(0));
            Assert.True(GameData.Tutorial.IsFreeLockedChestUsed);

            // Ten seconds are left: finishing now costs a crown (the version's bonus gave five).
            scene.Run("click ChestSlot(Clone)");
            scene.Run("wait 1");
            scene.Run("click ChestWindow/_finishNowButton");
            scene.Run("wait 3");
            // Five crowns from the version bonus, minus one for the ten seconds left, leaves four.
            Assert.Equal(4, (int)GameData.Resources.Crowns);
            Assert.Equal(ChestSlot.SlotState.Empty, Slot(0));
            // Opening gives exactly one helmet, and it must be one that the tutorial chest lists.
            var helmet = Assert.Single(GameData.Characters.Collected);
            Assert.Contains(LockedChestsDescriptions.Instance[LockedChestRarity.Tutorial].Helmets, h => h.Id == helmet);
            Assert.Equal(10, (int)GameData.Resources.Stars);
            Assert.Contains("ChestWindow/StarsLabel/_label: 10", Scene.Show());
        });
    }

    [Fact]
    public void DailyQuestsCountPlaySkipForCrownsAndClaimAChestWithASecondOneForAnAd()
    {
        _game.Start(scene =>
        {
            PastTutorial();
            GameData.DailyQuests.SetQuestId(0, 0);
            GameData.DailyQuests.SetQuestId(1, 10);
            GameData.DailyQuests.SetQuestId(2, 15);
            // Fifteen crowns cover the ten-crown skip with five to spare.
            GameData.Resources.Crowns.Value = 15;
        });
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            scene.Run("click GoButton");
            scene.Run("wait 1");
            scene.Run("trigger Knight(Clone) BlockTrigger");
            // The skill object, a tap and a hit on an orc count toward quests 0 and 15 but not 10.
            scene.Run("collide Knight(Clone) SkillObj");
            scene.Run("tap");
            scene.Run("collide Knight(Clone) Orc(Clone)");
            Assert.Equal(new[] { 1, 0, 1 }, DailyQuestsManager.DailyQuestsModels.Select(m => m.Counter));
        });
        _game.Start(scene =>
        {
            scene.Run("wait 6");
            scene.Run("click DailyQuestsButton");
            Assert.Contains("DailyQuestView(Clone)/_titleLabel: Defeat 30 orcs", Scene.Show());
            Assert.Contains("DailyQuestView(Clone)/_informationLabel: 1/30", Scene.Show());

            // 29 of 30 left: ten crowns.
            scene.Run("click DailyQuestView(Clone)/_additionalButton");
            // 29 of 30 left is 9.67 tenths, so ten started tenths cost ten crowns: 15 − 10 = 5.
            Assert.Equal(5, (int)GameData.Resources.Crowns);
            Assert.True(DailyQuestsManager.DailyQuestsModels.First().IsComplete);

            // Clicking the completed quest opens its reward, where the left chest is claimed at
            // once.
            scene.Run("click DailyQuestView(Clone)");
            scene.Run("wait 1");
            scene.Run("click LeftChestButton");
            scene.Run("wait 3");
            var coins = (int)GameData.Resources.Coins;
            Assert.InRange(coins, 50, 150);
            Assert.InRange((int)GameData.Resources.Stars, 2, 6);
            // The claimed quest's slot holds no model until its next quest, four hours later.
            Assert.Null(DailyQuestsManager.DailyQuestsModels.First());
            Assert.InRange((GameData.DailyQuests.GetNextDailyQuestDateTime(0) - Now()).TotalHours, 3.99, 4);

            // The right chest, the second one the test name ties to an ad, adds another 50 to 150
            // coins.
            scene.Run("click RightChestButton");
            scene.Run("wait 3");
            Assert.InRange((int)GameData.Resources.Coins - coins, 50, 150);
            Assert.Contains("DailyQuestView(Clone)/_titleLabel: Next quest in", Scene.Show());
        });
    }

    [Fact]
    public void VersionBonusComesOnceAnOldCoinTowerIsRefundedOnceWithANoticeAndTheThirdSessionAsksTheAge()
    {
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            // Five crowns are the version bonus of the first session.
            Assert.Equal(5, (int)GameData.Resources.Crowns);
            // Level 7 is above the five levels that are refunded, so the refund stops at the
            // fifth.
            PlayerPrefs.SetInt("TowerLevel", 7);
            // A version with a number of three digits is newer than 2.86: no bonus again.
            PlayerPrefs.SetString("GameVersion", "2.100");
        });
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            // Crowns stay at five because the saved version counts as newer, so the bonus isn't
            // given again.
            Assert.Equal(5, (int)GameData.Resources.Crowns);
            // Levels count up to the fifth: 2000 + 4000 + ... + 10000.
            Assert.Equal(30000, (int)GameData.Resources.Coins);
            Assert.Equal(30000, GameController.Coins);
            // The refund is announced once, with the same 30000 coins in the notice's label.
            Assert.Contains("TowerMigrationNotifier", Windows());
            Assert.Contains("TowerMigrationNotifier/_coinsCountLabel: 30000", Scene.Show());
            scene.Run("click TowerMigrationNotifier/_closeButton");
            Assert.DoesNotContain("TowerMigrationNotifier", Windows());
            PastTutorial(2);
        });
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            // The third session neither refunds again nor shows the notice, and the store's coin
            // balance agrees at 30000.
            Assert.DoesNotContain("TowerMigrationNotifier", Windows());
            Assert.Equal(5, (int)GameData.Resources.Crowns);
            Assert.Equal(30000, StoreInventory.GetItemBalance("coins"));

            // The third session's restart asks the age before the start screen.
            scene.Run("click GoButton");
            scene.Run("wait 1");
            // Falling ends the run; the game-over screen's restart button is clicked after four
            // seconds.
            scene.Run("trigger Knight(Clone) FallTrigger");
            scene.Run("wait 4");
            scene.Run("click GameOverScreen/_restartButtom");
            Assert.Contains("UIController/AgeRequestWindow", Windows());
            // Hiding the age request through a direct call lets the start screen follow.
            scene.Run("call UIController.HideAgeRequest");
            scene.Run("wait 1");
            Assert.DoesNotContain("AgeRequestWindow", Windows());
            Assert.Contains("StartMenuScreen", Windows());
        });
    }

    // The rules they rest on: saved data

    [Fact]
    public void CheckedValuesReadAsTheirDefaultWhenTamperedOrCopiedUnderAnotherKey()
    {
        _game.Start(scene =>
        {
            GameData.Highscore = 321;
            // The score is stored as a string under BestScore.
            var stored = PlayerPrefs.GetString("BestScore");
            // The character at index 8 is changed (A becomes B, anything else becomes A), so the
            // string differs by one character and reading gives 0.
            PlayerPrefs.SetString("BestScore", stored.Substring(0, 8) + (stored[8] == 'A' ? 'B' : 'A') + stored.Substring(9));
            Assert.Equal(0, GameData.Highscore);

            GameData.Highscore = 321;
            // A valid string copied under another key still reads as the default there, so each
            // checked value is bound to its key.
            PlayerPrefs.SetString("InTestItem", PlayerPrefs.GetString("BestScore"));
            Assert.Equal(0, GameData.Characters.TestDriveCharacterId);
            Assert.False(GameData.Characters.IsTestDriveActive);
        });
    }

    [Fact]
    public void AnOldSavesPlainValuesAreMovedIntoCheckedStorageOnce()
    {
        // A fixed gift time is kept in DateTime's binary form, written below as a plain string the
        // way an old save held it.
        var giftTime = new DateTime(2030, 1, 2, 3, 4, 5).ToBinary();
        _game.Start(scene =>
        {
            // DeleteAll clears the save first, so only the old plain values remain.
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetInt("BestScore", 77);
            PlayerPrefs.SetString("NextGiftTime", giftTime.ToString());
            PlayerPrefs.SetInt("DailyQuest1Id", 9);
            PlayerPrefs.SetInt("DailyQuestProgressCounter9", 4);
        });
        _game.Start(scene =>
        {
            // The second session reads every plain value back through the checked accessors.
            Assert.Equal(77, GameData.Highscore);
            Assert.Equal(DateTime.FromBinary(giftTime), GameData.NextGiftTime.Value);
            Assert.Equal(9, GameData.DailyQuests.GetQuestId(1));
            Assert.Equal(4, GameData.DailyQuests.GetModelProgressCounter(9));
            GameData.Highscore = 90;
        });
        // The third session reads 90, not 77, so the move from the plain values runs only once.
        _game.Start(scene => Assert.Equal(90, GameData.Highscore));
    }

    // King's chest

    [Fact]
    public void KingsButtonFollowsTheNextGiftTimeAndFromTheThirdChestTheRewardIsDrawnAndTheWaitIsTheGiftInterval()
    {
        _game.Start(scene =>
        {
            PastTutorial();
            // Two chests already taken make the next one the third.
            GameSettings.KingChestsAmount.Value = 2;
            // A gift time ten minutes ahead keeps the button from being full at start.
            GameData.NextGiftTime.Value = Now().AddMinutes(10);
        });
        _game.Start(scene =>
        {
            scene.Run("wait 6");
            scene.Run("click ShopButton");
            var button = Scene.Find("KingRewardButton").GetComponent<KingRewardButton>();
            Assert.False(button.IsFull);
            // Moving the gift time one second into the past makes the button full at once, without
            // reopening the screen.
            GameData.NextGiftTime.Value = Now().AddSeconds(-1);
            Assert.True(button.IsFull);

            scene.Run("click KingRewardButton");
            scene.Run("wait 3");
            var coins = (int)GameData.Resources.Coins;
            Assert.Contains(coins, new[] { 100, 150, 200, 250, 300 });
            // Each amount in steps of 50 can be drawn, the top one too.
            var reward = ((List<RewardInformation>)typeof(RewardWindow).GetField("_rewards", BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(Scene.Find("KingsChestWindow").GetComponent<KingsChestWindow>())).Single();
            // Each of the five amounts has a 4/5 chance of missing any one draw, so the chance it
            // never appears in fifty draws is (4/5)^50, about 0.00001, and the check almost never
            // fails by chance.
            var amounts = Enumerable.Range(0, 50).Select(i => { reward.RecalculateResourceAmount(); return reward.ResourceAmount; }).ToList();
            Assert.Equal(new[] { 100, 150, 200, 250, 300 }, amounts.Distinct().OrderBy(a => a));
            Assert.Equal(3, GameSettings.KingChestsAmount.Value);
            // From the third chest on, the wait is the full GiftInterval rather than 180 seconds,
            // with ten seconds of slack.
            Assert.InRange((GameData.NextGiftTime.Value - Now()).TotalSeconds, GameController.Instance.GiftInterval - 10, GameController.Instance.GiftInterval);
            Assert.False(button.IsFull);
        });
    }

    // Locked chests

    [Fact]
    public void LockedChestsComeFromTheFirstSessionOnOnePerFortySecondsTheTutorialOneFirst()
    {
        _game.Start(scene =>
        {
            // 41 seconds into a session with no session counted yet, the spawner offers nothing.
            scene.Run("wait 41");
            Assert.Null(LockedChestsSpawner.Instance.RequestChest());
            GameSettings.GameSessionsAmount.Value = 1;
            // Once a session is counted, the first chest offered is the tutorial one.
            Assert.Equal("LockedChestTutorial", LockedChestsSpawner.Instance.RequestChest().name);
            // Another 39 seconds still fall within forty of that chest; two more make 41, and a
            // chest is offered again.
            scene.Run("wait 39");
            Assert.Null(LockedChestsSpawner.Instance.RequestChest());
            scene.Run("wait 2");
            Assert.NotNull(LockedChestsSpawner.Instance.RequestChest());
        });
    }

    [Fact]
    public void UnlockingTakesTheChestsCoinsAndStartsItsTimerOrShowsTheShortageAndOnlyOneChestUnlocksAtATime()
    {
        _game.Start(scene => PastTutorial());
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            // Marking the free unlock as used makes the common chest charge its price.
            GameData.Tutorial.IsFreeLockedChestUsed = true;
            Store(LockedChestRarity.Common);
            Store(LockedChestRarity.Rare);
            scene.Run("wait 3");
            Tap(SlotView(0));
            scene.Run("wait 1");
            Assert.Contains("ChestWindow/_unlockPriceContainer/_unlockPrice: 50", Scene.Show());
            scene.Run("click ChestWindow/_unlockButton");
            // With no coins, the shortage window opens and the slot stays Occupied.
            Assert.Contains("NotEnoughCrownsScreen", Windows());
            Assert.Equal(ChestSlot.SlotState.Occupied, Slot(0));

            GameData.Resources.Coins.Value = 70;
            scene.Run("click ChestWindow/_unlockButton");
            // 70 − 50 leaves 20 coins.
            Assert.Equal(20, (int)GameData.Resources.Coins);
            Assert.Equal(20, GameController.Coins);
            Assert.Equal(ChestSlot.SlotState.UnlockInProgress, Slot(0));
            // A common chest unlocks in 1800 seconds (30 minutes); the lower bound allows ten
            // seconds for the steps.
            Assert.InRange((GameData.LockedChests.GetUnlockDateTime(0) - Now()).TotalSeconds, 1790, 1800);
            // The unlock schedules a notification whose id is the locked-chest id plus IdOffset
            // and whose message names the rarity.
            Assert.Contains(ELANManager.Scheduled, n => n.Id == ELANNotification.IdOffset + (int)PushNotificationId.LockedChestUnlocked && n.Message == "Your common chest has been unlocked!");

            // The rare chest's window shows the common one in progress, with its one-at-a-time hint.
            scene.Run("wait 1");
            Tap(SlotView(1));
            scene.Run("wait 1");
            Assert.Contains("ChestWindow/_mainTitle: Common Chest", Scene.Show());
            Assert.NotNull(Scene.Find("ChestWindow/_onlyOneHintContainer"));
        });
    }

    [Fact]
    public void FinishingNowCostsACrownPerStartedTenMinutesAndATimerRunOutWhileClosedLeavesTheChestUnlocked()
    {
        _game.Start(scene => PastTutorial());
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            Store(LockedChestRarity.Epic);
            Store(LockedChestRarity.Rare);
            // 1300 seconds is 21.7 minutes, which makes three started ten-minute blocks and so
            // three crowns.
            GameData.LockedChests.SetUnlockDateTime(0, Now().AddSeconds(1300));
            GameData.LockedChests.GetChestSlotState(0).Value = ChestSlot.SlotState.UnlockInProgress;
            GameData.LockedChests.SetUnlockDateTime(1, Now().AddSeconds(1));
            GameData.LockedChests.GetChestSlotState(1).Value = ChestSlot.SlotState.UnlockInProgress;
            // Sleeping 1.1 seconds of real time lets slot 1's unlock time pass while no session
            // runs.
            System.Threading.Thread.Sleep(1100);
        });
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            // The new session finds slot 1's time past and shows it Unlocked without any tap.
            Assert.Equal(ChestSlot.SlotState.Unlocked, Slot(1));
            Tap(SlotView(0));
            scene.Run("wait 1");
            // About 1296 seconds remain after the wait, which is still three started blocks.
            Assert.Contains("ChestWindow/_progress/_unlockPrice: 3", Scene.Show());
            GameData.Resources.Crowns.Value = 2;
            scene.Run("click ChestWindow/_finishNowButton");
            Assert.Contains("NotEnoughCrownsScreen", Windows());
            Assert.Equal(ChestSlot.SlotState.UnlockInProgress, Slot(0));

            GameData.Resources.Crowns.Value = 3;
            scene.Run("click ChestWindow/_finishNowButton");
            // 3 − 3 leaves 0 crowns, and the chest opens at once into one new helmet.
            Assert.Equal(0, (int)GameData.Resources.Crowns);
            Assert.Equal(ChestSlot.SlotState.Empty, Slot(0));
            Assert.Single(GameData.Characters.Collected);
        });
    }

    [Fact]
    public void AnOpenedChestsKnownHelmetIsPaidInStarsTwiceAndADiscardedChestGivesNothing()
    {
        _game.Start(scene => PastTutorial());
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            // Every common helmet is collected first, so the chest can only give one already
            // owned.
            foreach (var helmet in LockedChestsDescriptions.Instance[LockedChestRarity.Common].Helmets) GameData.Characters.Unlock(helmet.Id);
            var collected = GameData.Characters.Collected.Count;
            Store(LockedChestRarity.Common);
            Store(LockedChestRarity.Rare);
            // Slot 0 is set straight to Unlocked, so a tap opens it.
            GameData.LockedChests.GetChestSlotState(0).Value = ChestSlot.SlotState.Unlocked;
            scene.Run("wait 3");
            Tap(SlotView(0));
            scene.Run("wait 4");
            // An owned helmet is paid as 10 stars, and the collection does not grow.
            Assert.Equal(10, (int)GameData.Resources.Stars);
            Assert.Equal(collected, GameData.Characters.Collected.Count);
            Assert.Equal(ChestSlot.SlotState.Empty, Slot(0));
            scene.Run("click ChestWindow/_closeButton");
            scene.Run("wait 1");

            Tap(SlotView(1));
            scene.Run("wait 1");
            scene.Run("click ChestWindow/_discardButton");
            Assert.Equal(ChestSlot.SlotState.Empty, Slot(1));
            // Discarding empties the slot and leaves the stars at 10.
            Assert.Equal(10, (int)GameData.Resources.Stars);
        });
    }

    [Fact]
    public void TheChestTutorialsLastCloseKeepsTheBlockerUpForTheHelmetsTutorial()
    {
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            PastTutorial();
            Store(LockedChestRarity.Tutorial);
            GameData.LockedChests.GetChestSlotState(0).Value = ChestSlot.SlotState.Unlocked;
            // The save stands at the locked-chest stage with an unlocked tutorial chest waiting.
            GameData.TutorialStage = Assets.Scripts.Tutorial.TutorialStage.LockedChestInProgress;
        });
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            scene.Run("click _content/ChestSlot(Clone)");
            scene.Run("wait 3");
            scene.Run("click _content/_closeButton");
            scene.Run("wait 2");
            // Closing the opened chest moves the stage on to Helmets, while the blocker stays up
            // for that tutorial.
            Assert.Equal(Assets.Scripts.Tutorial.TutorialStage.Helmets, GameData.TutorialStage);
            Assert.Contains("TutorialController/_blocker", Windows());
        });
    }

    [Fact]
    public void WithEverySlotTakenAChestWaitsUntilContinueRefusesItOrATapSwapsAStoredChestForIt()
    {
        _game.Start(scene => PastTutorial());
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            // Four stored chests take every slot.
            for (var i = 0; i < 4; i++) Store(LockedChestRarity.Common);
            scene.Run("click GoButton");
            scene.Run("wait 1");
            // A rare chest is created directly and touched, as if met in a run.
            var chest = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("LockedChestRare")).GetComponent<ChestScript>();
            scene.Run("wait 1");
            Scene.Contact(GameController.PlayerCharacter.gameObject, chest.gameObject, false);
            Assert.True(chest.IsOpen);
            Assert.NotNull(Scene.Find("ChestPanel/_noPlaceLabel"));
            // The game pauses with the time scale at 0 while the panel waits, and every slot
            // offers Replace.
            Assert.Equal(0f, Time.timeScale);
            Assert.Contains("_occupiedTitle: Replace", Scene.Show());
            // Continue keeps the stored chests.
            scene.Run("click ChestPanel/_continueButton");
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(0, GameData.LockedChests.GetGatheredLockedChestsCountByRarity(LockedChestRarity.Rare));
            // Continue leaves all four common chests in place and counts no rare chest.
            Assert.All(Enumerable.Range(0, 4), i => Assert.Equal(LockedChestRarity.Common, GameData.LockedChests.GetLockedChestRarityBySlotIndex(i)));
            // The next chest met takes the place of the stored chest that a tap picks.
            chest = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("LockedChestRare")).GetComponent<ChestScript>();
            scene.Run("wait 1");
            Scene.Contact(GameController.PlayerCharacter.gameObject, chest.gameObject, false);
            // Tapping slot 2 while the panel is up puts the rare chest there and resumes the game.
            Tap(SlotView(2));
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(LockedChestRarity.Rare, GameData.LockedChests.GetLockedChestRarityBySlotIndex(2));
            Assert.Equal(1, GameData.LockedChests.GetGatheredLockedChestsCountByRarity(LockedChestRarity.Rare));
        });
    }

    // Daily quests

    [Fact]
    public void AKillCountsOnlyForQuestsWhoseOrcAndDeathWayMatchAndACombosCounterIsItsLongest()
    {
        _game.Start(scene =>
        {
            PastTutorial();
            GameData.DailyQuests.SetQuestId(0, 1);
            GameData.DailyQuests.SetQuestId(1, 4);
            GameData.DailyQuests.SetQuestId(2, 16);
        });
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            scene.Run("click GoButton");
            scene.Run("wait 1");
            scene.Run("trigger Knight(Clone) BlockTrigger");
            var orcs = UnityEngine.Object.FindObjectsOfType<Monster>();
            // One orc dies with the default arguments and another by sword; the three counters end
            // at 0, 1 and 2.
            orcs[0].Death();
            orcs[1].Death(null, false, WeaponType.Sword);
            Assert.Equal(new[] { 0, 1, 2 }, DailyQuestsManager.DailyQuestsModels.Select(m => m.Counter));
            Assert.All(DailyQuestsManager.DailyQuestsModels.Skip(1), m => Assert.True(m.IsUpdated));
            // The first quest counted neither kill, so its model isn't marked updated.
            Assert.False(DailyQuestsManager.DailyQuestsModels.First().IsUpdated);
        });
    }

    [Fact]
    public void SkippingCostsACrownPerStartedTenthLeftAndAWaitingSlotsNewQuestOneCrownPerStartedTwentyMinutes()
    {
        _game.Start(scene =>
        {
            PastTutorial();
            GameData.DailyQuests.SetQuestId(0, 11);
            GameData.DailyQuests.SetModelProgressCounter(11, 1);
            // Slot 1 holds no quest, and its next one is due in 45 minutes.
            GameData.DailyQuests.SetQuestId(1, -1);
            GameData.DailyQuests.SetNextDailyQuestDateTime(1, Now().AddMinutes(45));
            GameData.Resources.Crowns.Value = 4;
        });
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            scene.Run("click DailyQuestsButton");
            Assert.Null(DailyQuestsManager.DailyQuestsModels.ElementAt(1));
            var used = GameData.DailyQuests.UnavailableQuestIds.ToList();
            var views = UnityEngine.Object.FindObjectsOfType<DailyQuestView>().OrderBy(v => v.Index).ToList();

            // One of two left: five crowns, more than the four the player has.
            views[0].AdditionalButton.onClick.Invoke();
            Assert.Contains("NotEnoughCrownsScreen", Windows());
            Assert.Equal(4, (int)GameData.Resources.Crowns);
            Assert.False(DailyQuestsManager.DailyQuestsModels.First().IsComplete);

            // 45 minutes is three started twenty-minute blocks, so three crowns, leaving one.
            views[1].AdditionalButton.onClick.Invoke();
            scene.Run("wait 2");
            Assert.Equal(1, (int)GameData.Resources.Crowns);
            var fresh = DailyQuestsManager.DailyQuestsModels.ElementAt(1);
            Assert.NotNull(fresh);
            // The new quest is none of the ids that were unavailable before the skip, and it
            // starts at zero.
            Assert.DoesNotContain(fresh.Description.Id, used);
            Assert.Equal(0, fresh.Counter);
        });
    }

    [Fact]
    public void ABossCountsAsABossABombKillForTheBombsQuestAndAStoneBlockBreaksAtItsLastHit()
    {
        _game.Start(scene =>
        {
            // The run begins through RunTests.StartFirstRun, and the three quests are then set for
            // it.
            RunTests.StartFirstRun(scene);
            // A boss, ten orcs with bombs, ten stone blocks.
            var quests = new[] { 3, 7, 9 };
            for (var i = 0; i < quests.Length; i++) GameData.DailyQuests.SetQuestId(i, quests[i]);
            // The current phase's entries are replaced with the single value 2; the steps below
            // then meet Boss(Clone).
            GameController.Instance.LevelController.Phases[GameController.Instance.Phase] = new[] { 2 };
            scene.Run("trigger Knight(Clone) BlockTrigger");
            scene.Run("collide Knight(Clone) SkillObj");
            // Three tapped hits reach the boss, and a fourth tap hits the boulder, which that one
            // hit does not break.
            foreach (var line in new[] { "tap", "collide Knight(Clone) Boss(Clone)", "wait 0.3", "tap", "collide Knight(Clone) Boss(Clone)", "wait 0.3", "tap",
                         "collide Knight(Clone) Boss(Clone)", "tap", "collide Knight(Clone) Boulder", "wait 0.3" }) scene.Run(line);
            // Only the boss quest has counted so far, because the boulder still stands.
            Assert.Equal(new[] { 1, 0, 0 }, DailyQuestsManager.DailyQuestsModels.Select(m => m.Counter));
            scene.Run("tap");
            // This second hit is the boulder's last, so the stone block breaks.
            scene.Run("collide Knight(Clone) Boulder");
            var hero = GameController.PlayerCharacter;
            // A chest's weapon is random: the bomb is handed over as a chest does, and an orc set in its flight.
            hero.SkillObt("bomb");
            // The orc is placed four units ahead, in the bomb's flight.
            Scene.Find("Orc(Clone)").transform.position = hero.transform.position + new Vector3(4f, 0f, 0f);
            scene.Run("tap");
            scene.Run("collide Knight(Clone) Orc(Clone)");
            scene.Run("wait 1.5");
            // The boss, the bomb kill and the broken stone block each count once.
            Assert.Equal(new[] { 1, 1, 1 }, DailyQuestsManager.DailyQuestsModels.Select(m => m.Counter));
        });
    }
}
