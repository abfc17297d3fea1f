// The run's scene values: the score label, the buttons that start a run and restart after a game over, the game over's
// labels, the fights (the orcs in the blocks, the blood pool, the combo), the coin pool, the unlockable blocks' sleeping orcs,
// the tutorial's end, the chests of a run (block chest, tower chests, the king's gold quest and its chest) and the princess's block.
using System.Linq;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;

public partial class Scene
{
    private static readonly string[] ChestSkills = { "sword", "longsword", "throwingaxe", "throwingknife", "bomb" };

    partial void BuildRun()
    {
        var game = (GameController)_sceneObjects[typeof(GameController)];
        var ui = (UIController)_sceneObjects[typeof(UIController)];
        var level = (LevelController)_sceneObjects[typeof(LevelController)];
        var coin = Resources.Load<CoinScript>("Coin");
        _sceneObjects[typeof(ScoreScript)].gameObject.AddComponent<Text>();
        ui.GoButton = Placeholder("GoButton", ui.transform).AddComponent<Button>();
        ui.GoButton.onClick.AddListener(game.Go);
        var restart = Placeholder("_restartButtom", _sceneObjects[typeof(GameOverScreen)].transform).AddComponent<Button>();
        restart.onClick.AddListener(game.GameReset);
        restart.onClick.AddListener(ui.GameReset);
        Set(_sceneObjects[typeof(GameOverScreen)], "_restartButtom", restart);

        // The new highscore's figure and the gold-to-chest count sit in their windows, which wait hidden for the game over; the
        // new highscore's window closes by its button.
        Inside(ui, ui.gameObject, "NewHighscoreWindow").SetActive(false);
        Inside(ui, ui.NewHighscoreWindow.gameObject, "NewHSWinScore");
        Wired(ui.NewHighscoreWindow.transform, "CloseButton", ui.HighScoreHide);
        Inside(ui, ui.gameObject, "GoldToChestLine").SetActive(false);
        Inside(ui, ui.GoldToChestLine, "GoldToChestNum");

        // The fights: the orcs the code tells apart wait in the first phase's blocks, a shielded orc in the first, an armed
        // orc and a boss in the second; kills shoot drops from the blood pool; the newer combo shows as long as the older.
        level.LevelBlocksListPrefs[1].SpawnPointList[1].Monster = Resources.Load<GameObject>("ShieldOrc");
        level.LevelBlocksListPrefs[2].SpawnPointList[1].Monster = Resources.Load<GameObject>("ArmedOrc");
        level.LevelBlocksListPrefs[2].SpawnPointList[2].Monster = Resources.Load<GameObject>("Boss");
        var blood = (BloodManagerScript)_sceneObjects[typeof(BloodManagerScript)];
        blood.Bloods = Enumerable.Range(0, 40).Select(i =>
        {
            var drop = Placeholder("Blood", blood.transform).AddComponent<BloodScript>();
            drop.VertForce = 100f;
            drop.MaxLifeTime = 1f;
            drop.GetComponent<Rigidbody2D>().isKinematic = false;
            drop.gameObject.SetActive(false);
            return drop;
        }).ToList();
        Set(_sceneObjects[typeof(Combo)], "_localizationKey", "COMBO:");
        Set(_sceneObjects[typeof(Combo)], "_displayTime", 2f);
        Set(_sceneObjects[typeof(CoinPullScript)], "_coin", coin);
        // Once the tower has a level, a run meets an unlockable block every 40 points; each holds a sleeping orc, whose coins,
        // once the hero has woken it and it has fallen, come from the coin pool.
        game.PointsToUnlockable = 40;
        foreach (var unlockable in level.UnlockableBlocks)
        {
            var sleeper = Placeholder("SleepingIntroOrk", unlockable.transform).AddComponent<SleepingIntroOrk>();
            sleeper.transform.localPosition = new Vector3(8f, 0f, 0f);
            sleeper.Coins = 5;
            sleeper.WhideEyes = Placeholder("WhideEyes", sleeper.transform);
            sleeper.WhideEyes.SetActive(false);
        }

        ((SpawnController)_sceneObjects[typeof(SpawnController)]).Chest = Chest("Chest", coin, 5);
        game.TowerChestPref = Chest("TowerChest", coin, 10);
        game.TowerChestPref.IsTowerChest = true;
        game.GiftTowerChestPref = Chest("GiftTowerChest", coin, 0);
        game.GiftTowerChestPref.IsGiftTowerChest = true;
        game.TowerChestSpawn = Placeholder("TowerChestSpawn", game.transform);
        game.TowerChestSpawn.transform.position = new Vector3(0f, -1.45f, 0f);
        game.GiftChestTemplate = Prefab<GiftChest>("GiftChest");
        game.GiftChestTemplate.Coin = coin;
        game.GiftChestTemplate.CoinsNum = 20;
        game.GiftChestTemplate.IsJumping = false;
        Float(game.GiftChestTemplate);
        game.GiftSpawnPoint = Placeholder("GiftSpawnPoint", game.transform);
        game.LevelBlock_Tutorial_Pref = Block("TutorialBlock", _prefabs.transform, 1);
        // The tutorial ends at its block's end; the king's gold quest starts on the way out of the start block.
        Placeholder("TutorialEnd", game.LevelBlock_Tutorial_Pref.transform).AddComponent<TutorialEndTrigger>().transform.localPosition = new Vector3(18f, 0f, 0f);
        Placeholder("KingsGoldQuest", level.LevelBlocksList[0].transform).AddComponent<KingsGoldQuestTrigger>().transform.localPosition = new Vector3(2f, 0f, 0f);
        game.TutorialSpawn = Placeholder("TutorialSpawn", game.transform);

        // The princess waits at the end of the third block, a big chest beside her.
        var block = level.LevelBlocksListPrefs[3];
        var princess = Placeholder("Princess", block.transform).AddComponent<GirlScript>();
        princess.transform.localPosition = new Vector3(18f, 0f, 0f);
        block.BigChest = Chest("BigChest", coin, 30);
        block.BigChest.transform.SetParent(block.transform, false);
        block.BigChest.transform.localPosition = new Vector3(19f, 0f, 0f);
        Set(Placeholder("PrincessTrigger", block.transform).AddComponent<PrincessTriggerScript>(), "LevelBlock", block);
        var stop = Placeholder("PrincessStopTrigger", block.transform).AddComponent<PrincessStopTrigger>();
        Set(stop, "LevelBlock", block);
        Set(stop, "Princess", princess);
    }

    private ChestScript Chest(string name, CoinScript coin, int coins)
    {
        var chest = Prefab<ChestScript>(name);
        chest.Skills = ChestSkills;
        chest.Coin = coin;
        chest.Coins = coins;
        chest.IsJumping = false;
        Float(chest);
        return chest;
    }
}
