// The scene's objects and the values the code needs from the scene (characters, phases, prices, prefabs...).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Game;
using Assets.Scripts.Player.Weapons;
using Assets.Scripts.Player.Weapons.Axes;
using Assets.Scripts.Player.Weapons.Bombs;
using Assets.Scripts.PremiumPacks;
using Assets.Scripts.PushNotificationsSystem;
using Assets.Scripts.Services;
using Assets.Scripts.Services.ContentSharing;
using Assets.Scripts.Services.SocialNetworking;
using Assets.Scripts.Tutorial;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Effects;
using Assets.Scripts.UI.Leaderboards;
using Assets.Scripts.UI.LockedChests;
using Assets.Scripts.UI.ProgressSavingSystem;
using Assets.Scripts.UI.Shop;
using Assets.Scripts.UI.Weapons;
using Assets.Scripts.UI.Windows;
using Assets.Scripts.UI.Windows.RewardWindows;
using UnityEngine;
using Object = UnityEngine.Object;

public partial class Scene
{
    /// <summary>The heroes, in GameController.CharacterList's order: name and store id (index 1 is the piggy bank).</summary>
    public static readonly string[,] Heroes =
    {
        { "Knight", "knight" }, { "Piggy Bank", "piggy_bank_armor" }, { "Templar", "templar_armour" }, { "Santa", "santa_armor" },
        { "Prince", "prince_armor" }, { "Romantik", "romantik_armor" }, { "Strawberry", "strawberry_armor" }, { "Lord", "lord_armor" },
        { "Paladin", "soldier_armor" }, { "Hobahkiin", "viking_armor" }, { "Dark knight", "dark_knight_armor" }, { "Iron", "iron_armor" },
        { "Gladiator", "gladiator_armor" }, { "Mage", "mage_armor" }, { "Cat", "cat_armor" }, { "Black Cat", "black_cat_armor" },
        { "Dog", "dog_armor" }, { "Chicken", "chicken_armor" }, { "Fox", "fox_armor" }, { "Squirrel", "squirrel_armor" },
        { "Pig", "pig_armor" }, { "Hog", "hog_armor" }, { "Bat", "bat_armor" }, { "Mouse", "mouse_armor" }, { "Hare", "hare_armor" },
        { "Snail", "snail_armor" }, { "Ram", "ram_armor" }, { "Pac", "pac_armor" }, { "Nestbox", "nestbox_armor" },
        { "Top hat", "top_hat_armor" }, { "Plum", "plum_armor" }, { "Red Dragon", "red_dragon_armor" }
    };

    private void Build()
    {
        // Inactive from the start, so anything placed under it stays out of the running scene;
        // Block below is handed its transform to take the prefab path instead of building a placed
        // object.
        _prefabs = new GameObject("Prefabs");
        _prefabs.SetActive(false);
        // Runs before any service is added, so the hero array is ready for game.CharacterList
        // further down; the coin, sparks, speech and weapons prefabs are also made inside it.
        var heroes = BuildPrefabs();

        // Services first: their Awake and Start come before the game's, as the core expects.
        Add<CoroutinesHolder>();
        Add<AdManager>().CoinsForAd = 50;
        Add<Purchaser>();
        Add<PremiumPackManager>();
        Add<PushNotifications>();
        Add<SocialNetworksManager>();
        Add<FramesRecorder>();
        Add<SharingManager>();
        Add<ProgressSavingSystemController>();
        Add<LockedChestsSpawner>();
        Add<ResourcesSpawner>();
        Add<NativeLeaderboards>();
        Add<InputManager>();
        Add<WeaponPalette>();
        Add<NotEnoughCrownsScreen>();
        Add<UiAudioManager>();

        // ui, game and level are kept because later steps fill their fields directly instead of
        // fetching them back from _sceneObjects.
        var ui = Add<UIController>();
        Add<InAppManager>();
        var game = Add<GameController>();
        var level = Add<LevelController>();
        // The camera is a child of the level controller's object and is not made through Add, so
        // this code registers its CameraScript in _sceneObjects itself; the CameraScript settings
        // further down read it back from there.
        var camera = Placeholder("MainCamera", level.transform);
        camera.AddComponent<Camera>();
        _sceneObjects[typeof(CameraScript)] = camera.AddComponent<CameraScript>();
        // level.MainCam gets the Camera added two lines up, on the same object as CameraScript.
        level.MainCam = camera.GetComponent<Camera>();
        Add<SpawnController>();
        Add<ScoreScript>();
        Add<Assets.Scripts.HeroTower.HeroTower>();
        Add<NotificationsManager>();
        Add<ItemsManager>();
        Add<RouletteHouseScript>();
        Add<GamblingArrow>();
        Add<SpeechControllerScript>();
        Add<BloodManagerScript>();
        Add<CoinPullScript>();
        Add<ObjectPullCreator>();
        Add<ParticlesManager>();
        Add<CloudController>();
        Add<KittenScript>("Kitten");
        // The "!" over the hero is a prefab: a placed one would destroy itself after its 5 s.
        game.Exclam = Prefab<ExclamScript>("Exclam");
        Add<ScrollsController>();
        Add<ScrollInterface>();
        Add<Assets.Scripts.UI.Combo>();
        Add<CurrenciesController>();
        Add<HeartsPanel>();
        Add<ReviveOffer>();
        Add<TutorialController>();
        Add<ChestPanel>();
        Add<ShopController>();
        Add<TowerUpgradeWindow>();
        // Hidden right after creation, like the start menu below; the services and screens above
        // stay active.
        Add<SettingsWindow>().gameObject.SetActive(false);
        Add<PremiumPacksController>();
        Add<StartMenuScreen>().gameObject.SetActive(false);
        var gameOver = Add<GameOverScreen>();
        // Windows are added by their Type, not through Add, and each is stored under that Type so
        // later steps can look it up, as BuildOnline does with _sceneObjects[typeof(Leaderboard)];
        // every one starts hidden.
        foreach (var window in new[]
                 {
                     typeof(DailyQuestsWindow), typeof(TempOfferWindow), typeof(TowerMigrationNotifier), typeof(ChestWindow), typeof(KingsChestWindow),
                     typeof(AdRewardWindow), typeof(DailyQuestRewardWindow), typeof(Leaderboard), typeof(BuyHeartsConfirmationWindow),
                     typeof(AcceptChestRemindWindow), typeof(ShareLastMomentsWindow), typeof(DifferenceDialog), typeof(AccountsMismatchDialog),
                     typeof(BuyItemConfirmationDialog), typeof(CreditsWindow), typeof(LanguageWindow)
                 })
        {
            // A null parent makes the window a top-level object.
            var component = Placeholder(window.Name, null).AddComponent(window);
            component.gameObject.SetActive(false);
            _sceneObjects[window] = component;
        }

        // These arrays have one slot per hero, 32 for the Heroes table above, in its order.
        game.CharacterList = heroes;
        // Every slot starts false, and CharactersToPlay two lines down is likewise all false.
        game.AvailableArmors = new bool[heroes.Length];
        // i > 1 is false only for 0 (Knight) and 1 (Piggy Bank), so 30 of the 32 slots are true.
        game.ArmorsForTestDrive = Enumerable.Range(0, heroes.Length).Select(i => i > 1).ToArray();
        game.CharactersToPlay = new bool[heroes.Length];
        var scrolls = (ScrollsController)_sceneObjects[typeof(ScrollsController)];
        // Slot 0 stays null and the eight scrolls fill slots 1 to 8 in the listed order; Select is
        // lazy, so the scroll objects are only made when ToArray runs.
        scrolls.AllScrolls = new Scroll[] { null }.Concat(new[]
        {
            typeof(BreakthroughScroll), typeof(DiveScroll), typeof(DragonHeadScroll), typeof(GreatSwordScroll), typeof(HammerSpell), typeof(HasherScroll),
            typeof(MagicShield), typeof(GreatHelm)
        }.Select(type =>
        {
            // Each scroll sits on its own child of the ScrollsController, named after its type;
            // with MaxEnergy 3 and EnergyPerUsage 1, a full charge covers three uses.
            var scroll = (Scroll)Placeholder(type.Name, scrolls.transform).AddComponent(type);
            scroll.Name = type.Name;
            scroll.MaxEnergy = 3;
            scroll.EnergyPerUsage = 1;
            scroll.CastTimeout = 1f;
            return scroll;
        })).ToArray();
        game.PhaseBorders = new[] { 100, 300, 600, 100000 };
        game.PointsToChest = 40;
        game.GameOverTimeOut = 1f;
        game.KingChestRewards = new[] { 100, 150, 200, 300 };
        game.GiftInterval = 3600f;
        // Both keys get the constructor's zero tangents, so the curve eases from 0 at time 0 to 1
        // at time 1 rather than running in a straight line.
        game.CharDash = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        // The phase lists hold only 1 to 3, the indices of Block1 to Block3 in
        // LevelBlocksListPrefs below; 0, the start block, is in none of them.
        level.PhaseBlock_1 = new[] { 1, 2 };
        level.PhaseBlock_2 = new[] { 1, 2, 3 };
        level.PhaseBlock_3 = new[] { 2, 3 };
        level.PhaseBlock_4 = new[] { 1, 3 };
        level.Speed = 0f;
        level.FollowSpeed = 2f;
        level.DistDelta = 3f;
        level.HightDelta = 2f;
        // Four slots, of which only slot 0 is filled here, with the placed StartBlock; slots 1 to
        // 3 stay null.
        level.LevelBlocksList = new LevelBlock[4];
        // A null parent makes Block build StartBlock as a placed object, and 0 gives it no monster
        // spawn points.
        level.LevelBlocksList[0] = Block("StartBlock", null, 0);
        // Slot 0 is the same StartBlock object as LevelBlocksList[0]; Block1 to Block3 are prefabs
        // with 2, 3 and 2 monster spawn points.
        level.LevelBlocksListPrefs = new[] { level.LevelBlocksList[0], Block("Block1", _prefabs.transform, 2), Block("Block2", _prefabs.transform, 3), Block("Block3", _prefabs.transform, 2) };
        // Sixteen prefab blocks, UnlockableBlock0 to UnlockableBlock15, with one spawn point each;
        // UnlockableBlocksInst on the next line has the same 16 slots, all null.
        level.UnlockableBlocks = Enumerable.Range(0, 16).Select(i => Block("UnlockableBlock" + i, _prefabs.transform, 1)).ToArray();
        level.UnlockableBlocksInst = new LevelBlock[16];
        // The chained assignment gives all three fields the same one-element array, so a change to
        // one shows in all three.
        level.SecondPlanIslands = level.ThirdPlanIslands = level.FourthPlanIslands = new[] { Prefab<MountainScript>("Island") };
        ((CameraScript)_sceneObjects[typeof(CameraScript)]).PortrSize = 7;
        ((CameraScript)_sceneObjects[typeof(CameraScript)]).LandsSize = 5;
        ((CameraScript)_sceneObjects[typeof(CameraScript)]).ShakeTimeout = 0.1f;

        var tower = (Assets.Scripts.HeroTower.HeroTower)_sceneObjects[typeof(Assets.Scripts.HeroTower.HeroTower)];
        // Nine tower block prefabs, TowerBlock0 to TowerBlock8, and a TowerCode listing each index
        // once, in order.
        tower.Blocks = Enumerable.Range(0, 9).Select(i => TowerBlockPrefab("TowerBlock" + i)).ToArray();
        tower.TowerCode = new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8 };
        tower.FirstPrice = 100;
        tower.PricePerFloor = 50;

        var roulette = (RouletteHouseScript)_sceneObjects[typeof(RouletteHouseScript)];
        roulette.RoulettePlayPrice = 100;
        // Six prize slots, PriseSlot0 to PriseSlot5, each read from a new child of the roulette's
        // object.
        roulette.PriseSlots = Enumerable.Range(0, 6).Select(i => Placeholder("PriseSlot" + i, roulette.transform).GetComponent<SpriteRenderer>()).ToArray();
        var speech = (SpeechControllerScript)_sceneObjects[typeof(SpeechControllerScript)];
        speech.HeroLastCries = new List<AudioClip> { Resources.Load<AudioClip>("HeroLastCry") };
        speech.OrkLastCries = new List<AudioClip> { Resources.Load<AudioClip>("OrkLastCry") };

        var hearts = (HeartsPanel)_sceneObjects[typeof(HeartsPanel)];
        // Set writes these private fields by name. _format prints two numbers as two-digit pairs:
        // 5 and 3 give "05:03".
        Set(hearts, "_maxHeart", 5);
        Set(hearts, "_recoveryTime", 1800);
        Set(hearts, "_format", "{0:00}:{1:00}");
        var push = (PushNotifications)_sceneObjects[typeof(PushNotifications)];
        Set(push, "_kingsChestSpawnIntervals", new[] { 180, 1800, 7200, 10800, 10800, 21600 });
        Set(push, "_getBackToGameNotificationDelay", 86400);
        Set(push, "_getBackToGameNotificationRepeatPeriod", 86400L);
        Set(_sceneObjects[typeof(LockedChestsSpawner)], "_minRequiredSession", 1);
        Set(_sceneObjects[typeof(LockedChestsSpawner)], "_maxTutorialChestsCount", 1);

        // The Build parts run only once every object above is registered, since they read objects
        // back from _sceneObjects; FillAll comes after all of them.
        BuildRun();
        BuildWeapons();
        BuildMeta();
        BuildShop();
        BuildTowerAndSettings();
        BuildOnline();
        FillAll();
        // The game-over screen's and the hearts panel's parts and the old UI's game-over menu wait hidden until the game shows them.
        foreach (var panel in new[] { gameOver.transform, _sceneObjects[typeof(HeartsPanel)].transform })
            for (var i = 0; i < panel.childCount; i++) panel.GetChild(i).gameObject.SetActive(false);
        // The four old UI buttons are hidden the same way, reached straight through the
        // UIController's fields.
        foreach (var button in new[] { ui.SettingsButton, ui.RestartButtom, ui.LeaderboardsButton, ui.ShareBotButton }) button.gameObject.SetActive(false);
    }

    // Each job group's scene values, in its own file.
    partial void BuildRun();
    /// <summary>
    /// A partial void with no implementing part compiles to nothing, and its call in Build is
    /// dropped with it.
    /// </summary>
    partial void BuildWeapons();
    partial void BuildMeta();
    partial void BuildShop();
    partial void BuildTowerAndSettings();
    partial void BuildOnline();

    /// <summary>
    /// Builds the shared prefabs first, then one hero per Heroes row and the four orc kinds; only
    /// the heroes are returned, in table order.
    /// </summary>
    private CharacterController[] BuildPrefabs()
    {
        // One weapons, coin, sparks and speech prefab each, shared by every hero; every orc also
        // gets the same coin and speech prefabs.
        var weapons = WeaponsPrefab();
        var coin = Prefab<CoinScript>("Coin");
        coin.CoinPrice = 1;
        coin.LifeTime = 10f;
        coin.Acceleration = 30f;
        var sparks = Prefab<HeroSparksScript>("Sparks");
        var speech = Prefab<DialogScript>("Speech");
        // The TextMesh is added to the speech prefab's own object and stored in its Text field.
        speech.Text = speech.gameObject.AddComponent<TextMesh>();
        var heroes = new CharacterController[Heroes.GetLength(0)];
        for (var i = 0; i < heroes.Length; i++)
        {
            // The prefab is named after column 0, the display name, while Id takes column 1, the
            // store id.
            var hero = Prefab<CharacterController>(Heroes[i, 0]);
            hero.gameObject.tag = "Player";
            hero.gameObject.layer = 16;
            hero.Name = Heroes[i, 0];
            hero.Id = Heroes[i, 1];
            // Only row 1 is marked as the piggy bank.
            hero.IsPiggyBank = i == 1;
            hero.Speed = 10f;
            hero.DashAccelTime = 0.05f;
            hero.DashAcceleration = 100f;
            hero.DashCruiseTime = 0.15f;
            hero.DashDeceleration = 60f;
            hero.VertForce = 600f;
            hero.HitPoints = 1f;
            hero.BumpTime = 0.2f;
            hero.BumpSpeed = -5f;
            hero.Coin = coin;
            hero.Sparks = sparks;
            hero.Dialog = speech;
            hero.WeaponsPrefab = weapons;
            Float(hero);
            heroes[i] = hero;
        }
        // The plain orc keeps every default from Monster, so its result needs no further settings.
        Monster("Orc", coin, speech);
        // The orcs the fights tell apart: one behind a raised shield, one with an axe, and a boss.
        var shielded = Monster("ShieldOrc", coin, speech);
        // The shield is a child of the orc's object, tagged "Shield", and ShieldOn starts true.
        shielded.Shield = Placeholder("Shield", shielded.transform);
        shielded.Shield.tag = "Shield";
        shielded.ShieldOn = true;
        var armed = Monster("ArmedOrc", coin, speech);
        armed.IsAxeWeapon = true;
        // The axe is likewise a child of the armed orc's object.
        armed.AxeWeapon = Placeholder("AxeWeapon", armed.transform);
        var boss = Monster("Boss", coin, speech);
        boss.IsBoss = true;
        // The boss overrides Monster's defaults: 3 hit points instead of 1 and 10 coins instead of
        // 2.
        boss.HitPoints = 3f;
        boss.Coins = 10;
        return heroes;
    }

    /// <summary>
    /// Every orc kind starts from these defaults and the "Monster" tag; callers change only what
    /// differs after it returns.
    /// </summary>
    private Monster Monster(string name, CoinScript coin, DialogScript speech)
    {
        var monster = Prefab<Monster>(name);
        monster.gameObject.tag = "Monster";
        monster.HitPoints = 1f;
        monster.IsJumping = false;
        monster.Coins = 2;
        monster.Coin = coin;
        monster.Dialog = speech;
        Float(monster);
        return monster;
    }

    /// <summary>A level block: monsters and gold on its spawn points, a trigger that sets the next block, an exit point 20 to the right.</summary>
    private LevelBlock Block(string name, Transform parent, int monsters)
    {
        // A null parent builds a placed object, as for StartBlock; any other parent takes the
        // Prefab path.
        var block = parent == null ? Placeholder(name, null).AddComponent<LevelBlock>() : Prefab<LevelBlock>(name);
        var exit = Placeholder("ExitPoint", block.transform);
        exit.transform.localPosition = new Vector3(20f, 0f, 0f);
        block.ExitPoint = exit;
        // ExitPoint2 is the very same object as ExitPoint.
        block.ExitPoint2 = exit;
        block.SpotPoint = Placeholder("SpotPoint", block.transform);
        var trigger = Placeholder("BlockTrigger", block.transform).AddComponent<LevelBlockTrigger>();
        trigger.LevelBlock = block;
        // The block trigger sits at x 10, ahead of the fall trigger at x 12 (5 below) and the
        // death trigger at x 15.
        trigger.transform.localPosition = new Vector3(10f, 0f, 0f);
        Placeholder("DeathTrigger", block.transform).transform.localPosition = new Vector3(15f, 0f, 0f);
        Placeholder("FallTrigger", block.transform).transform.localPosition = new Vector3(12f, -5f, 0f);
        // Monster spawn points get the Orc asset from Resources, not the Orc prefab that
        // BuildPrefabs makes.
        var orc = Resources.Load<GameObject>("Orc");
        block.SpawnPointList = Enumerable.Range(0, monsters).Select(i =>
        {
            var point = Placeholder("MonsterSpawnPoint" + i, block.transform).AddComponent<MonsterSpawnPoint>();
            // Spawn points start at x 6 and are 5 apart: three monsters stand at 6, 11 and 16;
            // zero monsters give an empty list.
            point.transform.localPosition = new Vector3(6f + 5f * i, 0f, 0f);
            point.Monster = orc;
            return point;
        }).ToArray();
        var gold = Placeholder("GoldSpawnPoint", block.transform).AddComponent<GoldSpawnPoint>();
        gold.transform.localPosition = new Vector3(4f, 1f, 0f);
        gold.FlGold = Resources.Load<GameObject>("FlGold");
        // Without an FlGold asset in Resources, a new FlGold prefab is built, one for every block
        // that takes this path, and given the Coin asset from Resources.
        if (gold.FlGold == null)
        {
            gold.FlGold = Prefab<FlGoldScript>("FlGold").gameObject;
            gold.FlGold.GetComponent<FlGoldScript>().Coin = Resources.Load<CoinScript>("Coin");
        }
        block.GoldSpawnPointList = new[] { gold };
        return block;
    }

    private TowerBlock TowerBlockPrefab(string name)
    {
        var block = Prefab<TowerBlock>(name);
        block.Connection = Placeholder("Connection", block.transform);
        // The connection point is a child 2 units above the block's origin.
        block.Connection.transform.localPosition = new Vector3(0f, 2f, 0f);
        return block;
    }

    /// <summary>The hero's weapons: none, sword, axe, knives and bomb, each with its projectiles.</summary>
    private WeaponsController WeaponsPrefab()
    {
        var controller = Prefab<WeaponsController>("Weapons");
        var knife = Prefab<ThrowingKnifeShellScript>("Knife");
        var axe = Prefab<AxeProjectile>("AxeProjectile");
        var explosion = Prefab<Explosion>("Explosion");
        // The explosion's private fields are written by name: radius 3, damage 2, lifetime 0.5.
        Set(explosion, "_radius", 3f);
        Set(explosion, "_damage", 2f);
        Set(explosion, "_lifetime", 0.5f);
        var throwable = Prefab<ThrowableBomb>("ThrowableBomb");
        var droppable = Prefab<DroppableBomb>("DroppableBomb");
        // Both bomb kinds get the same explosion prefab.
        Set(throwable, "_explosionPrefab", explosion);
        Set(droppable, "_explosionPrefab", explosion);
        // Each weapon is a component on its own child of the controller.
        var none = Placeholder("NoWeapon", controller.transform).AddComponent<NoWeapon>();
        var sword = Placeholder("Sword", controller.transform).AddComponent<Sword>();
        // Three levels, 0 to 2; the sword's damage is l + 1, so 1, 2 and 3.
        Set(sword, "_levelParameters", Levels(typeof(Sword), 3, l => new Dictionary<string, object> { { "_damage", l + 1 }, { "_animationName", "Swipe" }, { "_swipeDuration", 0.2f } }));
        Set(sword, "_collider", sword.gameObject.AddComponent<CircleCollider2D>());
        var axes = Placeholder("Axe", controller.transform).AddComponent<Axe>();
        // Each level gets its own one-element array holding the same axe prefab; _maxProjectiles
        // runs from 1 to 3.
        Set(axes, "_levelParameters", Levels(typeof(Axe), 3, l => new Dictionary<string, object> { { "_axeProjectilePrefab", new[] { axe } }, { "_maxProjectiles", l + 1 } }));
        var knives = Placeholder("Knives", controller.transform).AddComponent<Knives>();
        // Level l gets l + 1 offsets and l + 1 knives, all with the same offset and the same knife
        // prefab: level 2 has three of each at (0.5, 0.3, 0).
        Set(knives, "_levelParameters", Levels(typeof(Knives), 3, l => new Dictionary<string, object>
        {
            { "_knivesOffsets", Enumerable.Repeat(new Vector3(0.5f, 0.3f, 0f), l + 1).ToArray() }, { "_knivesProjectiles", Enumerable.Repeat(knife, l + 1).ToArray() }
        }));
        var bomb = Placeholder("Bomb", controller.transform).AddComponent<Bomb>();
        Set(bomb, "_throwableBombPrefab", throwable);
        Set(bomb, "_droppableBombPrefab", droppable);
        Set(bomb, "_droppableBombExplosionTimeout", 1f);
        Set(bomb, "_throwableBombExplosionTimeout", 1f);
        Set(bomb, "_bombLifetime", 3f);
        // Level l gets l + 1 time offsets of 0.1 each, so levels 0 to 2 hold 1, 2 and 3 entries.
        Set(bomb, "_levelParameters", Levels(typeof(Bomb), 3, l => new Dictionary<string, object> { { "_explosionTimeOffsets", Enumerable.Repeat(0.1f, l + 1).ToArray() } }));
        // The weapons are listed in this order: none, sword, axe, knives, bomb.
        Set(controller, "_weapons", new List<Weapon> { none, sword, axes, knives, bomb });
        return controller;
    }

    /// <summary>A weapon's private per-level settings.</summary>
    private static Array Levels(Type weapon, int count, Func<int, Dictionary<string, object>> values)
    {
        // LevelParameters is nested and non-public, so it is looked up by name with NonPublic; if
        // a weapon has none, type is null and Array.CreateInstance throws.
        var type = weapon.GetNestedType("LevelParameters", BindingFlags.NonPublic);
        var levels = Array.CreateInstance(type, count);
        for (var l = 0; l < count; l++)
        {
            // true lets Activator use a non-public parameterless constructor; values is called
            // once per level, so each level gets fresh arrays, and every key is written to the
            // field of that name.
            var level = Activator.CreateInstance(type, true);
            foreach (var v in values(l)) Set(level, v.Key, v.Value);
            levels.SetValue(level, l);
        }
        return levels;
    }
}
