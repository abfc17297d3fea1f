/*
 * Drives the game through scripted scene commands (wait, tap, trigger, collide, click, call) and
 * checks the run end to end by reading the game's static singletons directly. Each test passes a
 * callback to the shared fixture's Start. Tests that call Start twice expect the second call to
 * see what the first one left saved, such as the best score, coins or tutorial stage.
 * StartFirstRun is the common opening that gets past the tutorial into a real run, and most tests
 * build on the state it leaves. Assertions depend on the frames the waits let pass, so the order
 * and length of the waits matter.
 */
using System.Linq;
using System.Reflection;
using Assets.Scripts.Localization;
using Assets.Scripts.Services;
using Assets.Scripts.UI;
using Soomla.Store;
using UnityEngine;
using Xunit;

/// <summary>The run: start, tutorial, dashes and points, level blocks, fights, coins, chests, game over and restart.</summary>
public class RunTests : IClassFixture<Isolated>
{
    /// <summary>
    /// Shared through IClassFixture, so every test in the class receives the same Isolated
    /// instance.
    /// </summary>
    private readonly Isolated _game;

    /// <summary>
    /// xUnit builds this class once per test and injects the one fixture instance here.
    /// </summary>
    public RunTests(Isolated game)
    {
        _game = game;
    }

    /// <summary>The first session: the tutorial's dash, its end, the intro, then the Go button starts the first real run.</summary>
    internal static void StartFirstRun(Scene scene)
    {
        scene.Run("wait 1");
        // The tap is the tutorial's dash. Triggering TutorialEnd on the hero then ends the
        // tutorial without playing it through.
        scene.Run("tap");
        scene.Run("wait 1");
        scene.Run("trigger Knight(Clone) TutorialEnd");
        scene.Run("wait 2");
        // The first click and the three-second wait pass the intro. Only the second click starts
        // the run, and callers rely on isGameStarted being true afterwards.
        scene.Run("click GoButton");
        scene.Run("wait 3");
        scene.Run("click GoButton");
    }

    private static int MonstersAlive()
    {
        // Unity's bool conversion of m is false for a destroyed object, so monsters destroyed
        // since spawning are skipped along with the dead ones.
        return SpawnController.AllMonsters.Count(m => m && !m.IsDead);
    }

    /// <summary>An object of the level that the start's scene doesn't make: the script and the engine part it asks for.</summary>
    private static T Made<T>(System.Type kit) where T : Component
    {
        // The engine part is added before T, so it already exists when T's Awake runs inside
        // AddComponent and looks for it.
        var go = new GameObject(typeof(T).Name);
        go.AddComponent(kit);
        return go.AddComponent<T>();
    }

    private static void SetField(object target, string field, object value)
    {
        // GetField returns null for a misspelt or non-private name. SetValue then throws, failing
        // the test at this call.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    [Fact]
    public void FirstStartIsTheTutorialAndBootsTheGame()
    {
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            Assert.True(GameController.Instance.IsTutorial);
            Assert.Equal("English", LocalizationText.Language.Value);
            Assert.NotNull(GameController.Instance.LevelBlock_Tutorial);
            // The dash moves the hero (Dist above 0) yet Points stays 0: tutorial distance earns
            // nothing, unlike the distance in a real run.
            scene.Run("tap");
            scene.Run("wait 1");
            Assert.True(GameController.PlayerCharacter.Dist > 0);
            Assert.Equal(0, GameController.Instance.Points);
        });
    }

    [Fact]
    public void AHeroThatFallsInTheTutorialIsReplacedByOneHero()
    {
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            scene.Run("tap");
            scene.Run("wait 1");
            // FallTrigger kills the hero. After two seconds the game must still be in the tutorial
            // with exactly one CharacterController, so the fallen hero was replaced rather than
            // joined by a second one.
            scene.Run("trigger Knight(Clone) FallTrigger");
            scene.Run("wait 2");
            Assert.True(GameController.Instance.IsTutorial);
            Assert.Single(Object.FindObjectsOfType<CharacterController>());
        });
    }

    [Fact]
    public void LaterStartShowsTheStartScreenAndTheSavedBestScore()
    {
        _game.Start(scene =>
        {
            // The first session gets past the tutorial, dies, and gets four seconds for the game
            // over, so a best score is saved.
            StartFirstRun(scene);
            scene.Run("wait 1");
            scene.Run("trigger Knight(Clone) FallTrigger");
            scene.Run("wait 4");
        });
        // A second Start is a later session. There is no tutorial block, and the start menu label
        // must match the saved best score.
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            Assert.False(GameController.Instance.IsTutorial);
            Assert.Null(GameController.Instance.LevelBlock_Tutorial);
            Assert.Contains("windows: StartMenuScreen", Scene.Show());
            Assert.Equal(GameController.Instance.BestScore.ToString(), GameController.Instance.UIController.BestScore.text);
            Assert.True(GameController.Instance.BestScore > 0);
        });
    }

    [Fact]
    public void TapsDashTheHeroAndDistanceMakesPoints()
    {
        _game.Start(scene =>
        {
            StartFirstRun(scene);
            Assert.True(GameController.isGameStarted);
            scene.Run("wait 1");
            // Points are read before the tap, so the check below measures only what the dash adds.
            // The score label must then show the same number as the counter.
            var before = GameController.Instance.Points;
            scene.Run("tap");
            scene.Run("wait 1");
            Assert.True(GameController.Instance.Points > before);
            Assert.Equal(GameController.Instance.Points.ToString(), ScoreScript.Instance.GetComponent<UnityEngine.UI.Text>().text);
        });
    }

    [Fact]
    public void EachNewBlockHoldsMonstersAndGoldAndTheOldOnesGo()
    {
        _game.Start(scene =>
        {
            StartFirstRun(scene);
            scene.Run("wait 1");
            // BlockTrigger on the hero sets a new block: CurBlock leaves 0, and there is exactly
            // one live monster per spawn point of that block.
            scene.Run("trigger Knight(Clone) BlockTrigger");
            var level = GameController.Instance.LevelController;
            Assert.NotEqual(0, level.CurBlock);
            var first = MonstersAlive();
            Assert.Equal(level.LevelBlocksList[level.CurBlock].SpawnPointList.Length, first);
            Assert.NotNull(GameObject.FindObjectsOfType<FlGoldScript>().FirstOrDefault());
            // The hero reaches the new block's trigger: a third block is set and the first block's monsters are cleared.
            Scene.Contact(GameController.PlayerCharacter.gameObject, level.LevelBlocksList[level.CurBlock].GetComponentsInChildren<LevelBlockTrigger>(true)[0].gameObject, true);
            scene.Run("wait 0.5");
            scene.Run("trigger Knight(Clone) BlockTrigger");
            scene.Run("wait 0.5");
            // Monsters alive must equal the spawn points of the current and previous blocks
            // together. For example, blocks with 3 and 2 points give 5, which shows the first
            // block's monsters are gone.
            Assert.Equal(level.LevelBlocksList[level.CurBlock].SpawnPointList.Length + level.LevelBlocksList[level.PrevBlock].SpawnPointList.Length, MonstersAlive());
        });
    }

    [Fact]
    public void ADashingSwordKillsAMonsterWhichCountsForTheComboAndDropsCoins()
    {
        _game.Start(scene =>
        {
            StartFirstRun(scene);
            scene.Run("trigger Knight(Clone) BlockTrigger");
            // Touching SkillObj arms the hero, so the dash that follows kills. Without it the hero
            // bounces off, as AnUnarmedHeroIsBumpedBackAndTheMonsterLives shows.
            scene.Run("collide Knight(Clone) SkillObj");
            var monsters = MonstersAlive();
            var kills = 0;
            // Died is a static event, and this handler counts every death reported from here on in
            // the test.
            Monster.Died += (monster, source, death) => kills++;
            scene.Run("tap");
            scene.Run("collide Knight(Clone) Orc(Clone)");
            Assert.Equal(1, kills);
            Assert.Equal(monsters - 1, MonstersAlive());
            Assert.Equal(1, Combo.Points.Value);
            // Four seconds let the dropped coins reach the hero. The one kill must add exactly 2
            // coins, both to the counter and to its label.
            scene.Run("wait 4");
            Assert.Equal(2, GameController.Coins);
            Assert.Equal("2", GameController.Instance.UIController.CoinCounter.text);
            // A kill long after the first one is no combo.
            SpawnController.AllMonsters.First(m => m && !m.IsDead).Death();
            Assert.Equal(1, Combo.Points.Value);
        });
    }

    [Fact]
    public void AMonsterLandingOnTheHeroKillsHimAndMocksHimInTheLanguageShown()
    {
        _game.Start(scene =>
        {
            StartFirstRun(scene);
            scene.Run("trigger Knight(Clone) BlockTrigger");
            var hero = GameController.PlayerCharacter;
            // The orc is placed one unit above the hero, so the contact is a landing from above.
            Scene.Find("Orc(Clone)").transform.position = hero.transform.position + new Vector3(0f, 1f, 0f);
            scene.Run("collide Orc(Clone) Knight(Clone)");
            Assert.True(hero.IsDead);
            var line = Object.FindObjectsOfType<DialogScript>().Single().Text.text;
            // Single requires exactly one dialog. Its line must be one of the five localized
            // KillerMockery texts and must not contain the key itself, so an untranslated key
            // fails.
            Assert.Contains(line, Enumerable.Range(1, 5).Select(i => LocalizationText.GetText("KillerMockery" + i)));
            Assert.DoesNotContain("KillerMockery", line);
        });
    }

    [Fact]
    public void AnUnarmedHeroIsBumpedBackAndTheMonsterLives()
    {
        _game.Start(scene =>
        {
            StartFirstRun(scene);
            scene.Run("trigger Knight(Clone) BlockTrigger");
            var monsters = MonstersAlive();
            // The starting x lets the test check that the unarmed dash didn't carry the hero past
            // the orc. The x + 1 bound allows a small forward drift only.
            var x = GameController.PlayerCharacter.transform.position.x;
            scene.Run("tap");
            scene.Run("collide Knight(Clone) Orc(Clone)");
            scene.Run("wait 0.5");
            Assert.Equal(monsters, MonstersAlive());
            Assert.False(GameController.PlayerCharacter.IsDead);
            Assert.True(GameController.PlayerCharacter.transform.position.x < x + 1f);
        });
    }

    [Fact]
    public void GameOverPaysTheCoinsSavesTheBestScoreAndRestartBeginsAgain()
    {
        _game.Start(scene =>
        {
            StartFirstRun(scene);
            scene.Run("wait 1");
            // Coins are set directly to 7, so the game over has a known amount to pay into the
            // store balance.
            GameController.Coins = 7;
            var points = GameController.Instance.Points;
            scene.Run("trigger Knight(Clone) FallTrigger");
            Assert.True(GameController.PlayerCharacter.IsDead);
            scene.Run("wait 4");
            // The first line of Scene.Show() lists the open windows, and GameOverScreen must be
            // among them.
            Assert.Contains("GameOverScreen", Scene.Show().Split('\n')[0]);
            // The saved highscore equals the points at death, and the store balance holds the 7
            // coins.
            Assert.Equal(points, GameData.Highscore);
            Assert.Equal(7, StoreInventory.GetItemBalance("coins"));
            // _restartButtom is the restart button's object name as it stands in the scene.
            scene.Run("click GameOverScreen/_restartButtom");
            scene.Run("wait 1");
            Assert.Equal(0, GameController.Instance.Points);
            Assert.False(GameController.PlayerCharacter.IsDead);
            Assert.DoesNotContain("GameOverScreen", Scene.Show().Split('\n')[0]);
            scene.Run("click GoButton");
            Assert.True(GameController.isGameStarted);
        });
        // A new session reads the coin balance and highscore back from storage, so both must
        // persist across the restart.
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            Assert.Equal(7, StoreInventory.GetItemBalance("coins"));
            Assert.True(GameData.Highscore > 0);
        });
    }

    [Fact]
    public void CoinsTheNewScreensGiveOutsideARunSurviveARestart()
    {
        _game.Start(scene =>
        {
            StartFirstRun(scene);
            scene.Run("trigger Knight(Clone) FallTrigger");
            scene.Run("wait 4");
            scene.Run("click GameOverScreen/_restartButtom");
            scene.Run("click ShopButton");
            // KingRewardButton in the shop pays 100 coins outside any run. The next session
            // expects both GameController.Coins and the store balance to start from that value.
            scene.Run("click KingRewardButton");
            scene.Run("wait 3");
            Assert.Equal(100, (int)GameData.Resources.Coins.Value);
        });
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            Assert.Equal(100, GameController.Coins);
            Assert.Equal(100, StoreInventory.GetItemBalance("coins"));
        });
    }

    [Fact]
    public void AfterTheFirstRunTheStartScreenLaunchesATutorialAGatheredTutorialChestFirst()
    {
        _game.Start(scene =>
        {
            StartFirstRun(scene);
            scene.Run("trigger Knight(Clone) FallTrigger");
            scene.Run("wait 4");
            scene.Run("click GameOverScreen/_restartButtom");
            scene.Run("wait 1");
            // The first run's restart advances the tutorial stage to Quests.
            Assert.Equal(Assets.Scripts.Tutorial.TutorialStage.Quests, GameData.TutorialStage);
        });
        _game.Start(scene =>
        {
            // Both values are set before the first wait, so the start screen sees stage None plus
            // one gathered tutorial chest and moves to LockedChestSlots.
            GameData.TutorialStage = Assets.Scripts.Tutorial.TutorialStage.None;
            GameData.LockedChests.SetGatheredLockedChestsCountByRarity(Assets.Scripts.UI.LockedChests.LockedChestRarity.Tutorial, 1);
            scene.Run("wait 1");
            Assert.Equal(Assets.Scripts.Tutorial.TutorialStage.LockedChestSlots, GameData.TutorialStage);
        });
    }

    [Fact]
    public void ABlockChestGivesAWeaponAndCoins()
    {
        _game.Start(scene =>
        {
            StartFirstRun(scene);
            var spawn = GameController.Instance.LevelController.SpawnController;
            // IsChestTime makes the next block carry a chest, and the block trigger must consume
            // the flag.
            spawn.IsChestTime = true;
            scene.Run("trigger Knight(Clone) BlockTrigger");
            Assert.False(spawn.IsChestTime);
            scene.Run("collide Knight(Clone) Chest(Clone)");
            var hero = GameController.PlayerCharacter;
            // Opening the chest gives at least one weapon type other than None. Five seconds later
            // its coins total 4.
            Assert.Contains(hero.AvailableWeaponTypes, w => w != Assets.Scripts.Player.Weapons.WeaponType.None);
            scene.Run("wait 5");
            Assert.Equal(4, GameController.Coins);
        });
    }

    [Fact]
    public void SavingThePrincessOpensTheBigChest()
    {
        _game.Start(scene =>
        {
            StartFirstRun(scene);
            var level = GameController.Instance.LevelController;
            // The current phase's block list is replaced with block 3 alone, so the next
            // BlockTrigger must pick block 3, the one with the princess and the big chest.
            level.Phases[GameController.Instance.Phase] = new[] { 3 };
            scene.Run("trigger Knight(Clone) BlockTrigger");
            Assert.Equal(3, level.CurBlock);
            scene.Run("trigger Knight(Clone) PrincessTrigger");
            scene.Run("trigger Knight(Clone) PrincessStopTrigger");
            Assert.True(GameData.WasPrincessSaved);
            Assert.True(level.LevelBlocksList[3].BigChest.IsOpen);
            scene.Run("wait 3");
            // The false argument leaves out inactive children, so three seconds after the rescue
            // no active GirlScript may remain in block 3.
            Assert.Empty(level.LevelBlocksList[3].GetComponentsInChildren<GirlScript>(false));
        });
    }

    [Fact]
    public void TheKingsGoldChestPaysAndTheTowerGivesAHelmetThenCoins()
    {
        _game.Start(scene =>
        {
            StartFirstRun(scene);
            scene.Run("trigger Knight(Clone) KingsGoldQuest");
            // The quest schedules the next gift: passing again starts none.
            scene.Run("trigger Knight(Clone) KingsGoldQuest");
            // Two triggers have been passed, yet exactly one GiftChest exists.
            Assert.Single(Object.FindObjectsOfType<GiftChest>());
            scene.Run("collide Knight(Clone) GiftChest(Clone)");
            // Eight seconds let the gift's coins arrive: 20 in all.
            scene.Run("wait 8");
            Assert.Equal(20, GameController.Coins);
            scene.Run("collide Knight(Clone) GiftTowerChest(Clone)");
            Assert.True(GameData.IsTowerGiftChestOpened);
            Assert.True(GameController.Instance.UIController.PurchaseWindow.gameObject.activeSelf);
        });
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            scene.Run("collide Knight(Clone) TowerChest(Clone)");
            scene.Run("wait 8");
            // With the tower gift already opened, the next session's TowerChest pays 4 coins
            // instead of showing a purchase window.
            Assert.Equal(4, GameController.Coins);
        });
    }

    [Fact]
    public void TheTowersGiftToAPlayerOwningEveryHelmetShowsOneOfThem()
    {
        _game.Start(scene =>
        {
            StartFirstRun(scene);
            var game = GameController.Instance;
            // Every armor from index 2 to the end of CharacterList is given, so the tower has no
            // unowned helmet left.
            for (var i = 2; i < game.CharacterList.Length; i++) game.ItemsManager.GiveArmor(i, false, "Shop");
            // The collision runs on a worker task with a ten-second limit. Wait returns false if
            // the gift never finishes, which fails the assert instead of blocking the test run.
            var gift = System.Threading.Tasks.Task.Run(() => scene.Run("collide Knight(Clone) GiftTowerChest(Clone)"));
            Assert.True(gift.Wait(10000));
            Assert.True(game.UIController.PurchaseWindow.gameObject.activeSelf);
        });
    }

    // The level's birds, saws and lava monsters and the helmets' companions are objects the start's scene doesn't make.

    [Fact]
    public void ATouchedBirdFliesOffAndIsBackOnItsPerchTenSecondsLater()
    {
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            var perch = new GameObject("Perch");
            var bird = new GameObject("Bird").AddComponent<BirdScript>();
            // Parent is the perch the bird must return to. The short wait lets its setup run
            // before the hero touches it.
            bird.Parent = perch;
            scene.Run("wait 0.1");
            scene.Run("trigger Knight(Clone) Bird");
            scene.Run("wait 1");
            // One second after the touch the bird is above y 5. Ten seconds later it must sit
            // exactly on the perch.
            Assert.True(bird.transform.position.y > 5f);
            scene.Run("wait 10");
            Assert.Equal(perch.transform.position, bird.transform.position);
        });
    }

    [Fact]
    public void TheHelmetsCompanionsSettleAtTheirHoverPointAboveTheHero()
    {
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            var hero = GameController.PlayerCharacter;
            var above = hero.transform.position + new Vector3(0f, 2.4f, 0f);
            var heart = Made<RomantikHeartScript>(typeof(Animator));
            var cart = Made<ChampionsCartScript>(typeof(Animator));
            var bird = Made<NestboxBirdScript>(typeof(Rigidbody2D));
            heart.Player = cart.Player = bird.Player = hero;
            // All three get the same DistDelta, HightDelta and VertSpeed, so their settled heights
            // are compared under equal settings.
            heart.DistDelta = cart.DistDelta = bird.DistDelta = 100f;
            heart.HightDelta = cart.HightDelta = bird.HightDelta = 0.05f;
            heart.VertSpeed = cart.VertSpeed = bird.VertSpeed = 5f;
            heart.transform.position = cart.transform.position = above;
            scene.Run("wait 0.1");
            // The bird is placed only after 0.1 seconds, so anything its setup did to its position
            // is overwritten by the common start 2.4 units up.
            bird.transform.position = above;
            scene.Run("wait 2");
            foreach (var companion in new Component[] { heart, cart, bird })
                Assert.InRange(companion.transform.position.y - hero.transform.position.y, 1.3f, 1.5f);
        });
    }

    [Fact]
    public void AReEnabledLavaMonsterRestsUntilItsStartDelayEnds()
    {
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            var go = new GameObject("LavaMonster");
            go.AddComponent<Rigidbody2D>();
            // The object is inactive while LavaMonster is added and its private fields are set, so
            // its setup runs at SetActive(true) with these values.
            go.SetActive(false);
            var lava = go.AddComponent<LavaMonster>();
            SetField(lava, "_jumpForce", new Vector2(0f, 1000f));
            SetField(lava, "_pauseTime", 0.5f);
            SetField(lava, "_startDelay", 2f);
            go.SetActive(true);
            scene.Run("wait 3");
            // An upward jump force of 1000, a pause of 0.5 s and a start delay of 2 s: after 3 s
            // it has jumped.
            Assert.True(go.transform.localPosition.y > 0f);
            // Disabling and enabling restarts the delay. At 1 s it still rests at y 0, and at 2.5
            // s, past the 2 s delay, it is up again.
            go.SetActive(false);
            go.SetActive(true);
            scene.Run("wait 1");
            Assert.Equal(0f, go.transform.localPosition.y);
            scene.Run("wait 1.5");
            Assert.True(go.transform.localPosition.y > 0f);
        });
    }

    [Fact]
    public void ADestroyedSawPlaysNoMore()
    {
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            var anim = Made<SawController>(typeof(Animator)).GetComponent<Animator>();
            scene.Run("wait 0.5");
            Assert.NotNull(anim.State);
            // Destroy takes effect after the frame, and the 0.1 s wait lets it happen. State is
            // then cleared, and half a second more must leave it null, so nothing of the destroyed
            // saw sets it again.
            Object.Destroy(anim.gameObject);
            scene.Run("wait 0.1");
            anim.State = null;
            scene.Run("wait 0.5");
            Assert.Null(anim.State);
        });
    }
}
