/*
 * Runs the game's round cycle. Start loads saved state from PlayerPrefs and GameData and spawns
 * the hero. Update turns the hero's travelled distance into points and counts down the spawn
 * triggers. GameOver saves coins and best score, then takes a screenshot before the end screens
 * show. Go is the single tap handler: its else-if chain picks between starting the tutorial,
 * closing the armor window, playing or resuming the intro block, and starting a round, which
 * raises the session count and fires RoundStarted. Between rounds, GameReset and SetHero rebuild
 * the hero, the tower chest and the counters. Much of the state is static, so other scripts can
 * read it without a reference.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using Soomla.Store;
using StuckPixel;
using Assets.Scripts.Extentions;
using Assets.Scripts.Localization;
using GameData = Assets.Scripts.Services.GameData;
using GameSettings = Assets.Scripts.Services.GameSettings;

public class GameController : MonoSingleton<GameController> {
	public LevelController LevelController;
	/// <summary>
	/// Indexed by skin index. Entry 0 also supplies the dash and speed tuning that SetHero and
	/// CharacterFitting copy into every spawned hero.
	/// </summary>
	public CharacterController[] CharacterList;
	/// <summary>
	/// Ownership flags with the same index as CharacterList. ArmorAvlCheck sets them from store
	/// balances, and StopTestDrive clears the lent one.
	/// </summary>
	public bool[] AvailableArmors;
	public List<string> AvailableArmorNames;
	public string[] AvailableArmorNamesArray;
	public bool[] ArmorsForTestDrive;
	/// <summary>
	/// Marks skins whose PlayerPrefs play counter exists and is zero. CharactersToPlaySet fills it
	/// and CharsToPlayCount once per run of the app.
	/// </summary>
	public bool[] CharactersToPlay;
	public bool IsCharactersToPlaySet;
	public int CharsToPlayCount;
	public int CurCharIndex;
	/// <summary>
	/// Replaced by every SetHero and CharacterFitting call. Update reads Dist from it each frame,
	/// so Start spawns it through SetHero before the first Update.
	/// </summary>
	public static CharacterController PlayerCharacter;
	public static bool isGameStarted;
	public bool isGameOver;
	/// <summary>
	/// Seconds that Update waits after isGameOver turns true before it picks the end screen.
	/// </summary>
	public float GameOverTimeOut;
	public float GameOverTimer;
	public int Points;
	public ScoreScript ScoreScript;
	public int Phase;
	/// <summary>
	/// Point thresholds. Phase moves one step past PhaseBorders[Phase] per frame and stops at the
	/// last index.
	/// </summary>
	public int[] PhaseBorders;
    public CameraScript CameraScript;
    
    /// <summary>
    /// The run's coin total. GameOver gives the store only the amount by which it exceeds the store
    /// balance.
    /// </summary>
    public static int Coins;
    public int CounterCoins;
    public Button ChestButton;
    public AudioClip Hit;
    
    public int PointsToChest;
    public int PointsToBoss;
    int _curPointsToBoss;
    public int PointsToUnlockable;
    int _curPointsToUnlockable;
    public int PointsToLockedChest;
    /// <summary>
    /// Static so that the static LockedChestSet can write it. Start restores it from PlayerPrefs.
    /// </summary>
    public static int _curPointsToLockedChest;
    public int PointsToSecondPlanObj;
    int _curPointsToSecondPlanObj;
    public int PointsToThirdPlanObj;
    int _curPointsToThirdPlanObj;
    public int PointsToFourthPlanObj;
    int _curPointsToFourthPlanObj = 1000;

    public static int PointsToNextLockedChest = 800;

	public  UIController UIController;
    public  bool IsTutorial;
	public static int LockedChests;

    public Image Heart;

	public bool _isMute;
	
    public bool IsInertionOn;
    public bool IsCameraInertionOn;

    /// <summary>
    /// The first chest comes after 10 points, and each later one after PointsToChest more.
    /// </summary>
    private int _curPointsToChest = 10;

    public 	int BestScore;
    // The saved best before the round that just ended: the game-over screen tells a new best by it.
    public int HighscoreBeforeRound;
    public Assets.Scripts.HeroTower.HeroTower HeroTower;
	
    public bool TowerJump;

    // Next chest timer
	public static bool IsGiftTime;
    public GiftChest GiftChestTemplate;
    public GiftChest GiftChest;
    public GameObject GiftSpawnPoint;
    public DateTime PrevGiftTime;
    public DateTime CurTime;
    public DateTime NextGiftTime;
    /// <summary>
    /// Seconds between king's chests from the second one on. ScheduleGift uses 180 seconds for the
    /// first.
    /// </summary>
    public float GiftInterval;
    public NotificationsManager NotificationsManager;

    //Ad
    public DateTime NextAdTime;

    //TestDrive 
    public DateTime NextTestDriveTime;

    /// <summary>
    /// Read from PlayerPrefs in Start; a missing key reads as 0, which means the tutorial. Go
    /// raises it by one for each started round.
    /// </summary>
    public static int PlayerSessionNum;
    public int CurSessions;

    public Assets.Scripts.Services.NativeLeaderboards Leaderboards;
    public bool IsIntroPlayed;
    public bool IsIntroPlaying;
    public bool IsIntroPause;
    public int IntroBlock;

    public Image TeleportForward;
    public Image TeleportBackWard;

    public AudioClip HitSoundDinamic;
	public static AudioClip HitSoundStatic;
    public static AudioSource AudioSrc;
    public bool IsArmorWindowEneble;
    public AudioClip GameplayTheme;
    public float[] GameplayTrackPoints;
    public Texture2D tex;
    /// <summary>
    /// Test-drive rounds still to play. StartTestDrive sets it to 3 and each round start in Go uses
    /// one.
    /// </summary>
    public int TestDriveCounter { get; private set; }

    public static bool IsNoBlood;
    public ExclamScript Exclam;

    public int[] KingChestRewards;

    public GameObject BigEyes;
    public KittenScript KittenPublic;
    public static KittenScript KittenStatic;
    public AnimationCurve CharDash;
    public static AnimationCurve CharDashStatic;
    public int KingsChestNum;
    public RouletteHouseScript RouletteHouse;
    public Assets.Scripts.Services.AdManager AdManager;
    public ItemsManager ItemsManager;

    public static bool IsGamePaused;
    public static bool IsGoButtonActive;

    public static event Action RoundStarted;
    public static event Action RoundFinished;
    public static event Action Reset;

    public GameObject TowerChestSpawn;
    public ChestScript GiftTowerChestPref;
    public ChestScript TowerChestPref;
    public ChestScript TowerChest;

    public GameObject TutorialSpawn;
    public LevelBlock LevelBlock_Tutorial;
    public LevelBlock LevelBlock_Tutorial_Pref;

    protected override void Awake() {
        // Runs ahead of Start, so language and settings are ready before the scene's Start methods
        // read them.
        base.Awake();
        // Boot work: saved language (or the system one), saved screen orientation, statistics
        // subscriptions.
        LocalizationText.Initialize();
        GameData.Settings.Initialize();
        Assets.Scripts.StatisticsTracker.Initialize();
    }

    void Start() {
        // Inspector values are copied into statics first, so static helpers such as HitSound and
        // the dash curve work from here on.
        CharDashStatic = CharDash;


        AudioSrc = GetComponent<AudioSource>();
		HitSoundStatic = HitSoundDinamic;

        // A fresh install has no key and reads 0. That selects the tutorial below and, through
        // SetHero, the tutorial spawn.
        PlayerSessionNum = PlayerPrefs.GetInt("PlayerSessionNum");

        if (PlayerSessionNum == 0) {
            IsTutorial = true;
            isGameStarted = true;
            UIController.LogoText.gameObject.SetActive(false);
        } // Ставим флаг на обучение

        LevelController.CloudController.gameObject.SetActive(true);

        // After four sessions rounds start at phase 1. GameReset repeats this rule.
        if (PlayerSessionNum > 4) {
            Phase = 1;
        }
		
		/// The hero tower builds itself from GameData.Tower; an old coin tower ("TowerLevel") is
		/// refunded once.
		GameData.TowerMigration.Start();
        UIController.TowerUpgradePriceSet();

        /// Next gift time
        NextGiftTime = GameData.NextGiftTime.Value;
        // Keeps the field in step with later writes to the stored value, such as those from
        // ScheduleGift.
        GameData.NextGiftTime.Changed += value => NextGiftTime = value;

        //TestDrive Next time
        if (PlayerPrefs.HasKey("NextTestDriveTime")) {
            // The time is stored as the string form of a DateTime binary value and rebuilt with
            // FromBinary.
            long tesetDriveTime = Convert.ToInt64(PlayerPrefs.GetString("NextTestDriveTime", "0"));
            NextTestDriveTime = DateTime.FromBinary(tesetDriveTime);
        }
        //Ad Next time
        if (PlayerPrefs.HasKey("NextAdTime")) {
            long adTime = Convert.ToInt64(PlayerPrefs.GetString("NextAdTime", "0"));
            NextAdTime = DateTime.FromBinary(adTime);
        }
        if (PlayerPrefs.HasKey("KingsChestNum")) {
            KingsChestNum = PlayerPrefs.GetInt("KingsChestNum");
        }


        ///
        /// If test drive broke
        ///
        if (GameData.Characters.IsTestDriveActive) {
            // A test drive still marked active at launch means the app closed during one. The lent
            // skin is taken back here, before SetHero picks the hero.
            StopTestDrive();
        }


        SetHero();
		// Frame rate
		Application.targetFrameRate = 60;

        /// Unlockable chests
        _curPointsToUnlockable = PointsToUnlockable;
        // When no locked chest is pending, the countdown starts full. Otherwise the saved
        // remainder is used if it is positive; if not, the static keeps its current value.
        LockedChests = PlayerPrefs.GetInt("LockedChests");

        if (LockedChests == 0)
        {
            _curPointsToLockedChest = PointsToLockedChest;
        }
        else if (PlayerPrefs.GetInt("CurPointsToLockedChest") > 0)
        {
            _curPointsToLockedChest = PlayerPrefs.GetInt("CurPointsToLockedChest");
        }
        
		// Best Score
		BestScore = GameData.Highscore;
		UIController.BestScore.text = BestScore.ToString ();
		// Mute
		if (PlayerPrefs.GetInt ("Mute") == 1) {
			// A saved Mute of 1 silences all audio through the listener volume; any other value
			// plays at full volume.
			AudioListener.volume = 0;
		} else {
			AudioListener.volume = 1;
		}

        // View blood
        if (PlayerPrefs.HasKey("NoBlood"))
        {
            if (PlayerPrefs.GetInt("NoBlood") == 1)
            {
                IsNoBlood = true;
            }
            else
            {
                IsNoBlood = false;
            }
        }
        else
        {
            // With no saved choice, blood is off by default.
            IsNoBlood = true;
        }

        KittenStatic = KittenPublic;

        if (PlayerPrefs.HasKey("NextIntroTime")) {
            // Go writes this time one day ahead after intro block 0. While it is still in the
            // future, the intro is skipped and the start menu shows.
            DateTime nextIntroTime = DateTime.Parse(PlayerPrefs.GetString("NextIntroTime"));

            if (nextIntroTime > DateTime.Now) {
                IsIntroPlayed = true;
                UIController.ShowStartMenu();
            }
        }
        // Otherwise the start screen waits for the tap that plays the intro block.
        if (!IsIntroPlayed && !IsTutorial) {
            UIController.StartScreenIntro();
        }
    }
	
	void Update() {
        // One point per 2.72 distance units, at most one per frame, so a jump is caught up over
        // several frames. Example: Dist 10 gives 10 / 2.72 ≈ 3.68, so Points climbs 0→1→2→3→4 over
        // four frames and stops.
        if (PlayerCharacter.Dist /2.72f > Points && IsTutorial == false) {
			Points += 1;
            if (PlayerCharacter.IsPiggyBank) {
                // On a piggy-bank hero each point also queues one coin to spawn.
                PlayerCharacter.CoinsToSpawn += 1;
            }
            ScoreScript.Score = Points;

			// With PointsToChest = 50, chests come at 10, 60, 110 points and so on.
			_curPointsToChest -= 1;
            if (_curPointsToChest == 0) {
                LevelController.SpawnController.IsChestTime = true;
                _curPointsToChest = PointsToChest;
            }

            if (HeroTower.TowerLevel > 0) {
                // This countdown only runs once the tower has a level. Start and GameReset refill
                // it.
                _curPointsToUnlockable -= 1;
                if (_curPointsToUnlockable == 0) {
                    LevelController.IsUnlockableTime = true;
                    _curPointsToUnlockable = PointsToUnlockable;
                }
            }


			_curPointsToThirdPlanObj -= 1;
			// The check is <= 0 and the counter starts at 0 without being refilled by GameReset.
			// So the first point of a session places an object, and after that one comes every
			// PointsToThirdPlanObj points.
			if (_curPointsToThirdPlanObj <= 0) {
				LevelController.ThirdPlanObjSet ();
				_curPointsToThirdPlanObj = PointsToThirdPlanObj;
			}
		}

        // Phase is capped at the last index, so PhaseBorders[Phase] stays in range. Example:
        // borders {0,100,300}, Phase 1, Points 101 moves Phase to 2, which then stays.
        if (Points > PhaseBorders[Phase] && Phase != PhaseBorders.Length - 1)
        {
            Phase++;                
        }
			
		// PostScreenshot sets isGameOver after the screenshot, which starts this timer. Each
		// branch below clears the flag so its work runs once.
		if (isGameOver) {
            GameOverTimer += Time.deltaTime;
            if (GameOverTimer >= GameOverTimeOut && isGameOver) { 
                if (Points > BestScore) {
                    isGameOver = false;
                    ScoreApply();
                    // In sessions up to 5 the flag is set again and the new-best screen is
                    // skipped. ScoreApply has already raised BestScore to Points, so next frame
                    // falls through to the test-drive or plain branch.
                    if (PlayerSessionNum > 5) {
                        UIController.NewHighScore(tex, true);
                    } else {
                        isGameOver = true;
                    }
                } else if (GameData.Characters.IsTestDriveActive  && TestDriveCounter == 0) {
					// show buy armor buttons
					UIController.ShowBuySkinLine(GameData.Characters.TestDriveCharacterId, "Test_Drive");
                    StopTestDrive();

					OnGameOver(false);

					isGameOver = false;
				} else {
                    isGameOver = false;
                    // The plain ending, which may offer a revive, followed by analytics for the
                    // finished run.
                    OnGameOver(true);
					GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Level", Points);
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("GameNum", PlayerSessionNum);
                    if (CameraScript._portrait)
                    {
                        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Camera_portrait");
                    }
                    else if (CameraScript._landscape)
                    {
                        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Camera_landscape");
                    }
                }
			}
		}
	}

    public static void LockedChestSet() {
        // After ten sessions, with a locked chest pending, the gap is PointsToNextLockedChest (800
        // unless changed elsewhere); otherwise it is 300.
        if (PlayerSessionNum > 10 && LockedChests > 0) {
            _curPointsToLockedChest = PointsToNextLockedChest;
        } else {
            _curPointsToLockedChest = 300;
        }
    }

    public void GameOver()
    {
		if (IsTutorial) {
			// The tutorial has no results screen; the level simply resets after 0.7 seconds,
			// called by method name.
			Invoke ("GameReset", 0.7f);
			return;
		}

		// Only a gain is sent to the store. If Coins is below the store balance nothing is taken
		// back, yet GameData still gets Coins.
		if (Coins > StoreInventory.GetItemBalance ("coins")) {
			GameAnalyticsSDK.GameAnalytics.NewResourceEvent (GameAnalyticsSDK.GAResourceFlowType.Source, "Coins", Coins - StoreInventory.GetItemBalance ("coins"), "Gameplay", "Coins");
			StoreInventory.GiveItem ("coins", Coins - StoreInventory.GetItemBalance ("coins"));
		}
		GameData.Resources.Coins.Value = Coins;

		// The round's best is saved before RoundFinished, whose progress sync carries it; BestScore,
		// the best on screen, follows at the game-over screen (ScoreApply).
		HighscoreBeforeRound = GameData.Highscore;
		SaveBestScore();
		if (RoundFinished != null) RoundFinished();

		// The screenshot waits for the end of the frame. Only then is isGameOver set, which starts
		// Update's timer.
		StartCoroutine (PostScreenshot());
    }

    /// <summary>
    /// Shows the game over. With isReviveOffered, once revive is unlocked, the revive offer comes
    /// first; its "no" calls this again with false.
    /// </summary>
    public void OnGameOver(bool isReviveOffered)
    {
        // Before round ReviveUnlockRound the revive offer is skipped and the plain game-over
        // screen shows.
        if (isReviveOffered && PlayerSessionNum >= GameSettings.ReviveUnlockRound) {
            UIController.GameOverScreen.OfferRevive();
            return;
        }
        UIController.GameOver(tex);
    }

    /// <summary>
    /// Takes the run back from its game over; the caller revives the hero.
    /// </summary>
    public void OnRevive()
    {
        // Clearing these flags stops Update's game-over timer, and isGameStarted keeps Go from
        // starting a new round.
        isGameStarted = true;
        isGameOver = false;
        GameOverTimer = 0;
        LevelController._isGameOver = false;
        UIController.IsUiActive = false;
    }

    /// <summary>
    /// The saved best score, which BestScore then shows.
    /// </summary>
    public void ScoreApply()
    {
        SaveBestScore();
        BestScore = GameData.Highscore;
    }

    /// <summary>
    /// A better score becomes the saved best score and is reported to the leaderboard.
    /// </summary>
    private void SaveBestScore()
    {
        // Only a strictly higher score is saved and sent to the leaderboard; a tie changes
        // nothing.
        if (Points > GameData.Highscore) {
            GameData.Highscore = Points;
            Leaderboards.RepScore(Points);
        }
    }

    public void PrincessSaving()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("PrincessSaving", PlayerSessionNum);
    }

    /// <summary>
    /// A princess reached during a live run is saved; after the hero's death nothing happens.
    /// </summary>
    public bool PrincessSaved()
    {
        if (!isGameStarted) return false;
        GameData.WasPrincessSaved = true;
        return true;
    }

    /// <summary>
    /// A random skin the player doesn't own (indices 0, 1 and the last never), or -1.
    /// </summary>
    public int RandomNotOwnedHelmetId
    {
        get {
            List<int> ids = new List<int>();
            for (int i = 2; i < AvailableArmors.Length - 1; i++) {
                if (!AvailableArmors[i]) ids.Add(i);
            }
            // Random.Range with int bounds excludes the maximum, so each collected index can be
            // picked.
            return ids.Count == 0 ? -1 : ids[UnityEngine.Random.Range(0, ids.Count)];
        }
    }

    /// <summary>
    /// Up to count different skins offered for a test drive, picked at random among the ones not
    /// owned.
    /// </summary>
    public List<int> GetTestDriveHelmetsIds(int count)
    {
        List<int> ids = new List<int>();
        for (int i = 2; i < AvailableArmors.Length - 1; i++) {
            if (!AvailableArmors[i] && ArmorsForTestDrive[i]) ids.Add(i);
        }
        // Random removals shrink the list to count and keep the rest in ascending order. Example:
        // five candidates with count 3 lose two at random; count 0 or less gives an empty list.
        while (ids.Count > count) {
            ids.RemoveAt(UnityEngine.Random.Range(0, ids.Count));
        }
        return ids;
    }

    public void GameReset()
    {
        // A test drive with rounds left carries on through the reset; only a used-up one is ended
        // here.
        if (GameData.Characters.IsTestDriveActive && TestDriveCounter == 0) {
            StopTestDrive();
        }

        SetHero();

        if (PlayerSessionNum > 4) {
            Phase = 1;
        } else {
            Phase = 0;
        }

        LevelController.Reset();

		isGameOver = false;
		GameOverTimer = 0;
		Points = 0;
		ScoreScript.Score = Points;


		_curPointsToBoss = 50;
		_curPointsToSecondPlanObj = 0;

        _curPointsToUnlockable = PointsToUnlockable;

        TowerJump = false;

        // The last game-over screenshot is freed here. Share and ShareMedia use it until this
        // point.
        if (tex) {            
            Destroy(tex);
        }

        Resources.UnloadUnusedAssets();

        // Fired last, so listeners see the reset state.
        if (Reset != null) Reset();
    }

	public void SetHero() {
        // Session zero is the tutorial. It spawns at TutorialSpawn in place of any existing
        // character.
        if (PlayerPrefs.GetInt("PlayerSessionNum") == 0) {
            // The tutorial block is made once and kept while the reference lives.
            if (LevelBlock_Tutorial == null) {
                LevelBlock_Tutorial = Instantiate(LevelBlock_Tutorial_Pref, LevelBlock_Tutorial_Pref.transform.position, Quaternion.identity);
            }

            if (PlayerCharacter) {
                // The previous hero is removed before a new one is made, so only one hero is live.
                PlayerCharacter.Destr();
            }

            PlayerCharacter = Instantiate(CharacterList[CurCharIndex], TutorialSpawn.transform.position, Quaternion.identity);
        } else {
            if (LevelBlock_Tutorial) {
                Destroy(LevelBlock_Tutorial.gameObject);
            }


		    if (PlayerCharacter) {
		        PlayerCharacter.Destr();
		    }

            // With no tower the hero stands at a fixed point. Otherwise it stands 0.2 units left
            // of the top tower piece's connection point.
            if (HeroTower.Tower.Count == 0) {
                PlayerCharacter = Instantiate(CharacterList[CurCharIndex], new Vector3(-1.55f, -1.45f, -0.1f), Quaternion.identity);
            } else {
                PlayerCharacter = Instantiate(CharacterList[CurCharIndex], new Vector3(HeroTower.Tower[HeroTower.Tower.Count - 1].Connection.transform.position.x - 0.2f, HeroTower.Tower[HeroTower.Tower.Count - 1].Connection.transform.position.y, -0.1f), Quaternion.identity);            
            }
        }


		PlayerCharacter.LevelController = LevelController;
        if (TowerChest != null) {
            // Only one tower chest exists at a time; the old one goes before the new one is made.
            Destroy(TowerChest.gameObject);
        }

        // Once the gift tower chest is opened, the ordinary tower chest takes its place.
        if (GameData.IsTowerGiftChestOpened) {
            TowerChest = Instantiate(TowerChestPref, TowerChestSpawn.transform.position, Quaternion.identity);
        } else {
            TowerChest = Instantiate(GiftTowerChestPref, TowerChestSpawn.transform.position, Quaternion.identity);
        }


        TowerChest.GameController = this;

        // Whatever skin is chosen, the dash and speed values come from entry 0.
        PlayerCharacter.DashAccelTime = CharacterList[0].DashAccelTime;
        PlayerCharacter.DashCruiseTime = CharacterList[0].DashCruiseTime;
        PlayerCharacter.DashDecelTime = CharacterList[0].DashDecelTime;
        PlayerCharacter.DashFreaseTime = CharacterList[0].DashFreaseTime;

        PlayerCharacter.Speed = CharacterList[0].Speed;
        PlayerCharacter.DashAcceleration = CharacterList[0].DashAcceleration;
        PlayerCharacter.CruiseSpeed = CharacterList[0].CruiseSpeed;
        PlayerCharacter.DashDeceleration = CharacterList[0].DashDeceleration;
		LevelController.PlayerCharacter = PlayerCharacter;
		LevelController.SetRigidBody ();
        CameraScript.PlayerCharacter = PlayerCharacter;
        if (PlayerCharacter.IsGlobalConfetti) {
            LevelController.GlobalConfetti.gameObject.SetActive(true);
        } else {
            LevelController.GlobalConfetti.gameObject.SetActive(false);
        }
    }
    public void GiftTime() {
        IsGiftTime = true;
    }

    public void StartKigsGoldQuest() {
        // Spawns the gift chest with its spawn animation and schedules the next one right away.
        GiftChest = Instantiate(GiftChestTemplate, GiftSpawnPoint.transform.position, Quaternion.identity);
        GiftChest.GameController = this;
        GiftChest.GetComponent<Animator>().Play("Spawn");

        ScheduleGift();
    }

    public void StopTutorial() {
        // The run flag is cleared so Update's game-over logic and Go's start branch treat the next
        // tap fresh.
        isGameStarted = false;
        SetExclam();
        // The tap prompt and the real start follow 1.5 seconds later, by method name.
        Invoke("ShowTapText", 1.5f);

        LevelController.HeightCorrect();
        UIController.ShowCurtains ();
    }

    void ShowTapText() {
        // The distance baseline is reset to the hero's current position, so the tutorial path adds
        // no points.
        PlayerCharacter.StartX = PlayerCharacter.CharacterControllerTransform.position.x;
        PlayerCharacter.Dist = 0;
        IsTutorial = false;
        UIController.GoButton.gameObject.SetActive(true);

        UIController.IsUiActive = true;

        Go();

        LevelController.StopVertCorrect();

		Points = 0;
    }

	public void ResetKingsRewardTime()
	{
        // Makes the gift due now. Only this field changes; the stored GameData value is left as it
        // is.
        NextGiftTime = UnbiasedTime.Instance.Now();
	}

    public void Go() {
        if (PlayerCharacter)
        {
			// Taps are ignored while the camera zooms, so no branch can run mid-zoom.
			if (LevelController._zooming || LevelController._zoomingOut) {
				//wait of zoom to complete
				return;
			}

            if (IsTutorial)
            {
                UIController.IsUiActive = false;
                UIController.GameStart();
            }

			else if (!isGameStarted && !isGameOver && IsArmorWindowEneble) {
				UIController.HideArmor ();
				LevelController.ZoomOutHero ();
			}

            else if (IsIntroPlayed == false && IsIntroPlaying == false && UIController.IsUiActive == true) {
                UIController.HideStartMenu();
                UIController.IsUiActive = false;
                LevelController.ShowIntroBlock(IntroBlock);
                if (IntroBlock == 0) {
                    // 86400 seconds is one day. Start reads this back to skip the intro until
                    // then.
                    DateTime _timeToShowAgain = DateTime.Now.AddSeconds(86400);
                    PlayerPrefs.SetString("NextIntroTime", _timeToShowAgain.ToString());
                }
                IsIntroPlaying = true;
            }

            else if (IsIntroPlayed == false && IsIntroPlaying == true && IsIntroPause == true && UIController.IsUiActive == true) {
                // A paused intro is resumed by sending the hero back to the start of the level.
                LevelController.ReturnToBegin();
                UIController.HideUnlockLine();
                UIController.CustomShareButton.gameObject.SetActive(false);
                UIController.IsUiActive = true;

                UIController.HideStartMenu();
            }

			else if (!isGameStarted && !isGameOver && !TowerJump && IsIntroPlayed == true && UIController.IsUiActive == true) {
				UIController.IsUiActive = false;
                UIController.GameStart ();
				PlayerCharacter.Go ();
				isGameStarted = true;
				TowerJump = true;

                PlayerSessionNum += 1;
                GameSettings.GameSessionsAmount.Value = PlayerSessionNum;
                CurSessions++;

                if (TestDriveCounter > 0) {
                    TestDriveCounter--;
                } else {
					// Test-drive rounds don't count. Otherwise the skin's play counter, keyed by
					// its Id, goes up; CharactersToPlaySet reads it.
					PlayerPrefs.SetInt(PlayerCharacter.Id, PlayerPrefs.GetInt(PlayerCharacter.Id) + 1);
                }

                if (RoundStarted != null) RoundStarted();
			}
        }
    }

    public static void AddCoin(int CoinsNum)
    {
        Coins = Coins + CoinsNum;
    }

	public static void HitSound() {
		// Plays through the AudioSource and clip cached in Start.
		AudioSrc.PlayOneShot (HitSoundStatic);
	}

	public void ResetPrefs() {
		Coins = 0;
		_curPointsToLockedChest = PointsToLockedChest;
		LockedChests = 0;
		BestScore = 0;
		UIController.BestScore.text = 0.ToString();

		// Removes every PlayerPrefs key, the session number included, so the next launch starts
		// with the tutorial.
		PlayerPrefs.DeleteAll ();
	} 

    public void InertionSwitcher() {
        if (IsInertionOn) {
            IsInertionOn = false;
        } else {
            IsInertionOn = true;
        }
    }

    public void CameraInertionSwitcher() {
        if (IsCameraInertionOn) {
            IsCameraInertionOn = false;
        } else {
            IsCameraInertionOn = true;
        }
    }
    public void ScheduleGift() {
        // The count goes up before the check, so the first call gives 1 and takes the 180-second
        // branch.
        KingsChestNum++;
        GameSettings.KingChestsAmount.Value = KingsChestNum;
        if (KingsChestNum > 1) {
            NextGiftTime = UnbiasedTime.Instance.Now().AddSeconds(GiftInterval);
            GameData.NextGiftTime.Value = NextGiftTime;
        } else { // Первый раз  через 3 мин
            NextGiftTime = UnbiasedTime.Instance.Now().AddSeconds(180);
            GameData.NextGiftTime.Value = NextGiftTime;
        }
    }

    public void CharacterFitting(int FittingCharInd) {
        if (PlayerCharacter) {
            PlayerCharacter.Destr();
		}



        // Builds the hero the way SetHero does, but with no tutorial case and no tower chest. With
        // no tower the standing height is -3.2 instead of -1.45.
        if (HeroTower.Tower.Count == 0) {
            PlayerCharacter = Instantiate(CharacterList[FittingCharInd], new Vector3(-1.55f, -3.2f, -0.1f), Quaternion.identity);
		} else {
            PlayerCharacter = Instantiate(CharacterList[FittingCharInd], new Vector3(HeroTower.Tower[HeroTower.Tower.Count - 1].Connection.transform.position.x - 0.2f, HeroTower.Tower[HeroTower.Tower.Count - 1].Connection.transform.position.y, -0.1f), Quaternion.identity);            
        }


		PlayerCharacter.LevelController = LevelController;

        PlayerCharacter.DashAccelTime = CharacterList[0].DashAccelTime;
        PlayerCharacter.DashCruiseTime = CharacterList[0].DashCruiseTime;
        PlayerCharacter.DashDecelTime = CharacterList[0].DashDecelTime;
        PlayerCharacter.DashFreaseTime = CharacterList[0].DashFreaseTime;

        PlayerCharacter.Speed = CharacterList[0].Speed;
        PlayerCharacter.DashAcceleration = CharacterList[0].DashAcceleration;
        PlayerCharacter.CruiseSpeed = CharacterList[0].CruiseSpeed;
        PlayerCharacter.DashDeceleration = CharacterList[0].DashDeceleration;
		LevelController.PlayerCharacter = PlayerCharacter;
		LevelController.SetRigidBody ();
		CameraScript.PlayerCharacter = PlayerCharacter;
        if (PlayerCharacter.IsGlobalConfetti) {
            LevelController.GlobalConfetti.gameObject.SetActive(true);
        } else {
            LevelController.GlobalConfetti.gameObject.SetActive(false);
        }

    }

	public void StartTestDrive(int item) {
        GameData.Characters.TestDriveCharacterId = item;

        // The current skin is saved before CurCharIndex is overwritten, so StopTestDrive can
        // restore it.
        PlayerPrefs.SetInt("CurCharIndex", CurCharIndex);

        StoreInventory.GiveItem(CharacterList[item].Id, 1);
        StoreInventory.EquipVirtualGood(CharacterList[item].Id);
        
		CurCharIndex = item;

        // Three rounds. Go uses one per start, and the drive ends at the game over that follows
        // the last one.
        TestDriveCounter = 3;

		GameReset ();
		UIController.GameReset ();


        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TestDrive", (float)item);
	}

    public void StopTestDrive()  {
        // The lent unit is taken back and the skin marked not owned. The saved skin comes back if
        // it is still owned; otherwise index 0 is used.
        StoreInventory.TakeItem(CharacterList[GameData.Characters.TestDriveCharacterId].Id, 1);
        AvailableArmors[GameData.Characters.TestDriveCharacterId] = false;
        GameData.Characters.TestDriveCharacterId = 0;

        if (AvailableArmors [PlayerPrefs.GetInt (("CurCharIndex"))]) {
			CurCharIndex = PlayerPrefs.GetInt (("CurCharIndex"));
            StoreInventory.EquipVirtualGood(CharacterList[CurCharIndex].Id);
		} else {
			CurCharIndex = 0;
            StoreInventory.EquipVirtualGood(CharacterList[CurCharIndex].Id);

		}
    }

	public void ArmorAvlCheck() {
		// The last entry is skipped, as in the other skin loops. Flags are only ever set here,
		// never cleared.
		for (int i = 0; i < CharacterList.Length - 1; i++) {
            if (StoreInventory.GetItemBalance(CharacterList[i].Id) > 0)
            {
				AvailableArmors[i] = true;
			}
		}
	}

    public void SetIntroBlock(int _introBlockNum) {
        // Clearing both intro flags makes the next Go tap play this block.
        IsIntroPlaying = false;
        IsIntroPlayed = false;
        IntroBlock = _introBlockNum;
        LevelController.NewTowerLevel = _introBlockNum;
    }

	public IEnumerator PostScreenshot() {
		// Waiting for the end of the frame makes ReadPixels capture the finished image.
		yield return new WaitForEndOfFrame();

		int width = Screen.width;
		int height = Screen.height;
		tex = new Texture2D( width, height, TextureFormat.RGB24, false );

		//render ScreenShot into 2D Texture
		tex.ReadPixels( new Rect(0, 0, width, height), 0, 0); 
		tex.Apply();
		

		isGameStarted = false;
		isGameOver = true;
		UIController.IsUiActive = true;
    }

	public void Share() {
		// Uses the last game-over screenshot, which exists only between GameOver and GameReset.
		UIController.NewHighScore (tex, false);
	}

    public void ShareMedia() {
        byte[] _bytes = tex.EncodeToPNG();

        SPAndroidShare.ShareByteArray(_bytes, "Will Hero", "https://play.google.com/store/apps/details?id=com.Landeza.WillHero", false, true);

        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("ShareButton", PlayerSessionNum);
    }

    public void CustomShare() {
        // The title is switched on first, so the end-of-frame capture includes it, and it is
        // hidden after sharing.
        UIController.DashHeroCustomTitle.gameObject.SetActive(true);
        StartCoroutine(CustomScreenshot());
    }

    public IEnumerator CustomScreenshot() {
        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;
        // A local texture shadows the field, so the game-over screenshot stays intact; this one is
        // destroyed after encoding.
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);

        //render ScreenShot into 2D Texture
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        byte[] byteArray = tex.EncodeToPNG();
        SPAndroidShare.ShareByteArray(byteArray, "Will Hero", "https://play.google.com/store/apps/details?id=com.Landeza.WillHero", false, true);

        Destroy(tex);
        UIController.DashHeroCustomTitle.gameObject.SetActive(false);
    }

    public void SetExclam() {
        
        ExclamScript _currExclam = Instantiate(Exclam, PlayerCharacter.transform.position, Quaternion.identity);
        // Linking the exclamation to the hero lets it follow that character.
        _currExclam.parent = PlayerCharacter;
	}

    public void RestPurchases() {
        SoomlaStore.RestoreTransactions();
	}

    public void CharactersToPlaySet() {
        // Runs once per run of the app. Skins with no saved counter key are not counted.
        if (IsCharactersToPlaySet) {
            return;
        }

        for (int i = 0; i < CharacterList.Length; i++)  {
            if (PlayerPrefs.HasKey(CharacterList[i].Id)) {
                if (PlayerPrefs.GetInt(CharacterList[i].Id) == 0) {
                    CharactersToPlay[i] = true;
                    CharsToPlayCount++;
                }
            }
        }

        IsCharactersToPlaySet = true;
    }

    public void GetTowerGift() {
        isGameStarted = false;
        
        // Saved before the draw, so the next SetHero spawns the ordinary tower chest.
        GameData.IsTowerGiftChestOpened = true;
        int giftArmorIndex = 0;

        // Draws from index 2 upward until an unowned skin comes up. If every skin from 2 on is
        // owned, the first draw is given though it is owned.
        while (giftArmorIndex == 0 || (AvailableArmors[giftArmorIndex] && Array.IndexOf(AvailableArmors, false, 2) != -1)) {
            // The int upper bound is exclusive, so this draw can reach the last skin index, which
            // the other pickers skip.
            giftArmorIndex = UnityEngine.Random.Range(2, CharacterList.Length);
        }

        UIController.ShowPurchaseWindow(giftArmorIndex);
    }
}
