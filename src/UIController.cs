/*
 * Drives the game's on-screen interface on one scene object. It covers the start menu, the armor
 * picker, the game-over banners, the king's chest reward, the roulette house, the purchase and
 * offer windows, settings, language and credits. Start caches every Animator and copies a few
 * references into static fields, so the static helpers ChestObt, Combo and AddCoin work only after
 * Start has run. Update polls countdown timers and the coin total each frame. Coins live in
 * GameController.Coins and are copied into the store's "coins" balance and
 * GameData.Resources.Coins at the points where coins are spent or granted. IsUiActive blocks menu
 * actions while a transition or upgrade is running.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using Soomla.Store;
using UnityEngine.EventSystems;
using GameAnalyticsSDK;
using Assets.Scripts.Localization;
using GameData = Assets.Scripts.Services.GameData;
using GameSettings = Assets.Scripts.Services.GameSettings;

public class UIController : MonoBehaviour
{
    /// <summary>
    /// Index into CharacterList, ArmorImages and AvailableArmors of the armor highlighted in the
    /// armor window. It can differ from GameController.CurCharIndex, the equipped armor, until
    /// HideArmor or SetNewArmor commits the choice.
    /// </summary>
    public int ActiveArmorButton;

    public GameController GameController;
    public Assets.Scripts.Services.AdManager ADManager;
    public CharacterController DemoHero;

    public Assets.Scripts.UI.StartMenuScreen StartMenuScreen;
    public Assets.Scripts.UI.GameOverScreen GameOverScreen;
    public Assets.Scripts.UI.Windows.DailyQuestsWindow DailyQuestsWindow;
    public Assets.Scripts.UI.Windows.TempOfferWindow TempOfferWindow;
    public Assets.Scripts.UI.TowerMigrationNotifier TowerMigrationNotifier;
    // The bottom panel, rolled out under the shop and tower windows.
    public GameObject BotPanel;
    /// <summary>
    /// Scrolled horizontally by CenterArmorWindowOnHelmet to bring a chosen helmet into view.
    /// </summary>
    public ScrollRect ArmorWindowScrollRect;

    // Set when a new high score makes asking for a rating timely; the game-over screen reads it.
    public static bool IsGoodRateButtonMoment;

    public Image Chest;
    public Image Armor;
    public Image ChestWindowFlash;

    public Sprite ArmorSprite;

    private Animator _armorAnim;
    private Animator _chestAnim;
    private Animator _flashAnim;

    public Button RestartButtom;
    private Animator _animRestartButton;

    public Image LogoText;
    private Animator _animLogo;

    public Text TapText;

    public Button ArmorButton;
    public GameObject ArmorButtonIcon;
    private Animator _animArmorButtonIcon;
    /// <summary>
    /// Static copy of ChestButtonDinamic, assigned in Start so the static ChestObt can reach it. It
    /// is null until Start has run.
    /// </summary>
    public static Button ChestButton;
    public Button ChestButtonDinamic;
    public GameObject RouletteButtonIcon;
    private Animator _animRouletteButtonIcon;
    /// <summary>
    /// Static for the same reason as ChestButton. It is filled in Start.
    /// </summary>
    private static Animator _animChestButton;
    private Animator _animArmorButton;

    public Button SettingsButton;
    private Animator _animSettingsButton;
    
    /// <summary>
    /// Seconds left before Update plays the chest button's "Hide" animation. ChestObt sets it to 2,
    /// and values of zero or less are ignored.
    /// </summary>
    private static float _chestButtonTimeout;
    private int _uncheckedArmor;

    public Text CText;

    /// <summary>
    /// Kills counted in the current combo window. Combo increments it, and Update resets it to 0
    /// once ComboTimer runs out.
    /// </summary>
    public static int ComboPoints;
    /// <summary>
    /// Seconds left in the combo window. Each Combo call restarts it at 2.
    /// </summary>
    public static float ComboTimer;
    /// <summary>
    /// Static copy of CText, assigned in Start so the static Combo can write to it.
    /// </summary>
    public static Text ComboText;

    /// <summary>
    /// World position of CoinsTarget, refreshed every FixedUpdate so other code can read it without
    /// a reference to this component.
    /// </summary>
    public static Vector3 CoinsTargetPos;
    public static Vector3 ChestTargetPos;

    private static Animator _comboFlash;
    /// <summary>
    /// Coin total last written to CoinCounter. Update compares it with GameController.Coins to
    /// detect changes.
    /// </summary>
    public int CounterCoins;
    public Text CoinCounter;
    public Image CoinImage;
    public AudioClip CoinSound;

    public Text Score;
    public Image[] EnergyUnits;
    public int CurEnergy;
    public GameObject EnergyBar;

    public Image ArmorWindow;
    private Animator _armorWinAnim;

    public Text CurArmorName;

    public Button ArmorWindowPlayButton;
    public List<Image> ArmorImages; 

    /// <summary>
    /// Returns the same list instance as ArmorImages, so changes through either name are visible
    /// through both.
    /// </summary>
    public List<Image> ArmorWindowHelmets {
        get { return ArmorImages; }
    }

    public Image ChestWindow;
    private Animator _chestWinAnim;

    public Button NextChestButton;
    private Animator _animNextChestButton;

    public Text KeepPlayingText;
    public Button ChestsWindowPlayButton;
    private Animator _animChestsWindowPlayButton;
    public Button ChestWindowChoseAndPlayButton;

    public Button BuyArmorButton;
    public Text ArmorPrice;

    public Text UiChestsNum;

    public Text NeedGoldText;
    /// <summary>
    /// Seconds the "need gold" text stays visible. Both NeedGoldTextAppear and a failed
    /// TowerUpgrade set it to 2.
    /// </summary>
    private float _needGoldTTimeout;
    
    private static int _newChests;

    public Button ArmorButtonChWin;
    public Text ArmorChWinButCount;

    public Text CongratsText;
    public Text YouFoundText;
    public Text FindName;
    public Text YouFoundWeaponfText;
    /// <summary>
    /// Countdown for YouFoundWeaponfText. YouFound sets it to 2.5 and Update hides the text when it
    /// reaches zero.
    /// </summary>
    public float YouFoundWeaponTextTimeout;

    public Image SettingsWindow;
    private Animator _settingsWinAnim;

    public Toggle NoBloodToggle;
    public Toggle MuteToggle;

    public Image LanguageWindow;
    private Animator _animLanguageWindow;

    public Image Finding;
    private Animator _animFinding;
    public Text ItemName;
    public Sprite SwordItem;
    public Sprite LongSwordItem;
    public Sprite BombsItem;
    public Sprite ThrownAxeItem;
    public Sprite ThrownKnivesItem;
    public Sprite GoldItem;

    public GameObject WinPrizeLine;
    private Animator _anmEndLine;

    public Text NewHighScoreText;
    private Animator _animNewHighScoreText;

    public Image HighScoreScreenShot;
    private Animator _animHighscoreScreenShot;

    public Image ShareScreenshotBack;
    public Image ShareScreenshot;
    private Animator _animShareScreenshotBack;
    private Animator _animShareScreenshot;
    /// <summary>
    /// Sizes of the share and high-score screenshot images captured in Start. Each new screenshot
    /// resizes from these originals, so successive aspect-ratio stretches do not compound.
    /// </summary>
    private Rect _shareBackStartRect;
    private Rect _shareScreenshotStartRect;
    private Rect _highScoreShotStartRect;

    public Text BestScore;

    public Assets.Scripts.HeroTower.HeroTower HeroTower;
    public Button UpgradeTowerButton;
    private Animator _animUpgradeTowerButton;
    public Text TowerUpgradePrice;
    /// <summary>
    /// Price of the next tower floor: FirstPrice + Tower.Count * PricePerFloor. For example,
    /// FirstPrice 100, three floors and PricePerFloor 50 give 250.
    /// </summary>
    public int TowerUpgradePriceInt;
    public Slider UpgradeTowerBar;
    private Animator _animUpgradeTowerBar;
    public Text UpgradeTowerBarText;

    public NotificationsManager NotificationsManager;

    public GameObject ToNextKingsRewardLine;
    private Animator _animToNextKingsRewardLine;

    public Text TimeToKingsRewardLineTimer;
    public Slider ToNextKRSlider;

    public Image NewHighscoreWindow;
    private Animator _animNewHSWin;
    public Text NewHSWinScore;

    public GameObject KingsRewardLine;
    private Animator _animKingsRewardLine;

    public GameObject GoldToChestLine;
    private Animator _animGoldToChestLine;
    public Text GoldToChestNum;
    public Slider GoldToPriseSlider;

    public GameObject AdLine;
    private Animator _animAdLine;
    public Image AdRewardWindow;
    public Button CloseAdReward;
    private Animator _animAdRewardWin;
    public Text AdRewarCoins;
    public GameObject CoinsTarget;
    private Transform _coinsTargetTransform;
    private Transform _coinImageTransform;

    public InAppManager InAppManager;

    public Image PurchaseWindow;
    private Animator _animPurchaseWindow;
    public Image PurchasedArmor;
    private Animator _animPurchasedArmor;

    public Image PurchasePiggyWindow;
    private Animator _animPurchasePiggyWindow;
    public Image PurchasedPiggy;
    private Animator _animPurchasedPiggy;

    public Button LeaderboardsButton;
    private Animator _animLeaderboardsButton;

    /// <summary>
    /// Counters bumped whenever the king's reward, ad or prize banner appears. Each appearance adds
    /// either 1 plus a random 0 or 1, or just a random 0 or 1.
    /// </summary>
    private int _giftBannerCounter;
    private int _adBannerCounter;
    private int _chestBannerCounter;
    public Button ShareBotButton;
    private Animator _animShareBotButton;

    /// <summary>
    /// Marks that a rate-us banner may be shown at a later game over. NewHighScore, the purchase
    /// windows and GameStart set it; GameOver clears it after showing RateLine.
    /// </summary>
    private bool _isRateLineDue;

    public GameObject RateLine;
    private Animator _animRateLine;

    public Image KingsChestWindow;
    private Animator _animKingsChestWindow;
    public ParticleSystem KingsChestParticle;

    public Image KingsChestWindowChest;
    private Animator _animKingsChestWindowChest;

    public Button KingsChestWindowOpenButton;
    public Button KingsChestYesButton;
    public Button KingsChestNoButton;
    public Button KingsChestPlayButton;
    public Text KingsChestRemindText;
    public Text KingsChestTimeToRewardText;
    public Text KingsChestWinTimeText;
    public Text KingsChestWinTotalGoldText;
    public Text KingsChestWinTakeRewardText;

    /// <summary>
    /// While positive, Update counts it down and calls KingsChestWindowInfo when it reaches zero.
    /// </summary>
    private float _kingsChestInfoTimer;

    public DialogScript Dialog;

    public Button GoButton;

    public GameObject TestDriveWindow;
    private Animator _animtestDrWin;
    public Image TestDriveItem1;
    public Image TestDriveItem2;
    public Image TestDriveItem3;
    public Button TestDriveButton1;
    public Button TestDriveButton2;
    public Button TestDriveButton3;

    /// <summary>
    /// CharacterList indices of the three armors offered by ShowTestDriveLine. StartTestDrive reads
    /// them by slot number 1 to 3.
    /// </summary>
    private int _inTestItem1;
    private int _inTestItem2;
    private int _inTestItem3;

    public GameObject BuySkinLine;
    private Animator _animBuySkinLine;
    public Image BuyItem;
    public Text BuyItemName;
    public Text BuyItemPrice;

    public GameObject BuyPiggyBankLine;
    private Animator _animBuyPiggyBankLine;
    public Text BuyPyggyPrice;

    /// <summary>
    /// CharacterList index of the armor on the buy-skin banner, read by BuyArmorGo.
    /// </summary>
    private int _offeredItem;
    

    public Shader BWShader;

    public GameObject WeaponLine;
    private Animator _animWeapnLine;
    public Text WeaponName;
    public Image WeaponImage;

    public Image UnlockLine;
    private Animator _animUnlockLine;

    /// <summary>
    /// When false, HideStartMenu, TowerUpgrade and ShowRouletteHouseUi return without acting.
    /// UiDeactivator clears it; StartScreenIntro, IntroPause and ShowStartMenu set it.
    /// </summary>
    public bool IsUiActive = true;

    public Image TUComingSoon;
    public Image RouletteHouseWindow;
    private Animator _animRouletteHW;
    public Button CloseRouletteHouse;
    public Text WinNewArmorText;
    public Button SetPriseseButton;
    public Button RollArrowButton;
    private Animator _animSetPrisesButton;
    private Animator _animRollArrowButton;
    public Slider SetPriseBar;
    private Animator _animSetPriseBar;
    public Text SetPriseBarText;
    public Button GetCoinRoulettButton;
    private Animator _animGetCoinRoulettButton;
    public Slider GetCoinsRoulettBar;
    private Animator _animGetCoinsRoulettBar;
    public Text GetCoinsRoulettBarText;
    public Button RerollButton;
    private Animator _animRerollButton;
    public Button GetPriseButton;
    private Animator _animGetPriseButton;

    public Image AgeRequestWin;
    private Animator _animAgeRequestWin;

    public Image CreditsWindow;
    private Animator _animCreditsWin;
    public Text DashHeroCustomTitle;
    public Button CustomShareButton;

    /// <summary>
    /// Static copy of UiMaterial, assigned in Awake.
    /// </summary>
    public static Material UiMaterialStatic;
    public Material UiMaterial;
    public Image TopCurtain;
    private Animator _animTopCurtain;
    public Image BotCurtain;
    private Animator _animBotCurtain;

    /// <summary>
    /// Runs in Awake rather than Start so the static material is already set when other components'
    /// Start methods run.
    /// </summary>
    void Awake()
    {
        UiMaterialStatic = UiMaterial;
    }

    /// <summary>
    /// Caches components used throughout the class. Every referenced object must be assigned in the
    /// scene, because any missing one makes GetComponent fail here with a null reference and leaves
    /// the remaining caches unset.
    /// </summary>
    void Start() {

        // Original rects of the screenshot images, later restored by NewHighScore and ScrnShare
        // before they apply each aspect-ratio stretch.
        _shareBackStartRect = ShareScreenshotBack.GetComponent<Image>().rectTransform.rect;
        _shareScreenshotStartRect = ShareScreenshot.GetComponent<Image>().rectTransform.rect;
        _highScoreShotStartRect = HighScoreScreenShot.GetComponent<Image>().rectTransform.rect;

        _armorWinAnim = ArmorWindow.GetComponent<Animator>();
        _settingsWinAnim = SettingsWindow.GetComponent<Animator>();
        _animLanguageWindow = LanguageWindow.GetComponent<Animator>();

        // Publishes the combo text and chest button through static fields for the static helpers
        // below.
        ComboText = CText;
        _comboFlash = ComboText.GetComponent<Animator>();

        ChestButton = ChestButtonDinamic;

        _animLogo = LogoText.GetComponent<Animator>();

        _anmEndLine = WinPrizeLine.GetComponent<Animator>();

        _animNewHighScoreText = NewHighScoreText.GetComponent<Animator>();
        // Initial price label for the tower upgrade, using the same formula as
        // TowerUpgradePriceSet.
        TowerUpgradePriceInt = HeroTower.FirstPrice + HeroTower.Tower.Count * HeroTower.PricePerFloor;
        TowerUpgradePrice.text = TowerUpgradePriceInt.ToString();
        _animToNextKingsRewardLine = ToNextKingsRewardLine.GetComponent<Animator>();
        _animNewHSWin = NewHighscoreWindow.GetComponent<Animator>();
        _animKingsRewardLine = KingsRewardLine.GetComponent<Animator>();

        _animAdLine = AdLine.GetComponent<Animator>();
        _animAdRewardWin = AdRewardWindow.GetComponent<Animator>();
        _coinImageTransform = CoinImage.GetComponent<Transform>();

        _animPurchaseWindow = PurchaseWindow.GetComponent<Animator>();
        _animPurchasedArmor = PurchasedArmor.GetComponent<Animator>();
        _armorAnim = Armor.GetComponent<Animator>();

        _animPurchasePiggyWindow = PurchasePiggyWindow.GetComponent<Animator>();
        _animPurchasedPiggy = PurchasedPiggy.GetComponent<Animator>();

        _animHighscoreScreenShot = HighScoreScreenShot.GetComponent<Animator>();

        _animChestButton = ChestButton.GetComponent<Animator>();
        _animArmorButton = ArmorButton.GetComponent<Animator>();
        _animUpgradeTowerButton = UpgradeTowerButton.GetComponent<Animator>();
        _animUpgradeTowerBar = UpgradeTowerBar.GetComponent<Animator>();
        _animRestartButton = RestartButtom.GetComponent<Animator>();
        _animLeaderboardsButton = LeaderboardsButton.GetComponent<Animator>();
        _animSettingsButton = SettingsButton.GetComponent<Animator>();
        _animGoldToChestLine = GoldToChestLine.GetComponent<Animator>();
        _animShareBotButton = ShareBotButton.GetComponent<Animator>();
        _animRateLine = RateLine.GetComponent<Animator>();
        _animKingsChestWindow = KingsChestWindow.GetComponent<Animator>();
        _animKingsChestWindowChest = KingsChestWindowChest.GetComponent<Animator>();
        _animShareScreenshotBack = ShareScreenshotBack.GetComponent<Animator>();
        _animShareScreenshot = ShareScreenshot.GetComponent<Animator>();
        _animtestDrWin = TestDriveWindow.GetComponent<Animator>();
        _animBuySkinLine = BuySkinLine.GetComponent<Animator>();
        _animWeapnLine = WeaponLine.GetComponent<Animator>();

        // The toggles report their state through these listeners. ShowSettings assigns isOn, which
        // also fires them and writes the matching PlayerPrefs value back.
        NoBloodToggle.onValueChanged.AddListener((value) => NoBloodSet(value));
        MuteToggle.onValueChanged.AddListener((value) => Mute(value));
        _animUnlockLine = UnlockLine.GetComponent<Animator>();

        _animSetPrisesButton = SetPriseseButton.GetComponent<Animator>();
        _animRollArrowButton = RollArrowButton.GetComponent<Animator>();
        _animRerollButton = RerollButton.GetComponent<Animator>();
        _animGetPriseButton = GetPriseButton.GetComponent<Animator>();
        _animRouletteHW = RouletteHouseWindow.GetComponent<Animator>();
        _animAgeRequestWin = AgeRequestWin.GetComponent<Animator>();
        _animCreditsWin = CreditsWindow.GetComponent<Animator>();
        _animSetPriseBar = SetPriseBar.GetComponent<Animator>();
        _animGetCoinRoulettButton = GetCoinRoulettButton.GetComponent<Animator>();
        _animGetCoinsRoulettBar = GetCoinsRoulettBar.GetComponent<Animator>();
        _animArmorButtonIcon = ArmorButtonIcon.GetComponent<Animator>();
        _animRouletteButtonIcon = RouletteButtonIcon.GetComponent<Animator>();
        _animBuyPiggyBankLine = BuyPiggyBankLine.GetComponent<Animator>();
        _coinsTargetTransform = CoinsTarget.transform;
        _animTopCurtain = TopCurtain.GetComponent<Animator>();
        _animBotCurtain = BotCurtain.GetComponent<Animator>();

        // Called last so the quest window initializes after everything above it is cached.
        DailyQuestsWindow.Initialize();
    }



    // Animate chest button on chest find
    public static void ChestObt() {
        ChestButton.gameObject.SetActive(true);
        _animChestButton.Play("Appear");
        // After 2 seconds, Update plays "Hide" on the button.
        _chestButtonTimeout = 2;
    }

    /// <summary>
    /// Each call adds a point and restarts the 2-second window. The label appears from the second
    /// point on: three kills within two seconds each show "COMBO:" plus 3, while a single kill
    /// shows nothing.
    /// </summary>
    public static void Combo() {
        ComboPoints++;
        ComboTimer = 2;
        if (ComboPoints > 1) {
            ComboText.gameObject.SetActive(true);
            ComboText.text = LocalizationText.GetText("COMBO:") + ComboPoints;
            _comboFlash.Play("Flash");
        }
    }

    // Update is called once per frame
    void Update() {

        // Hides the "need gold" text once its 2-second timer runs out.
        if (_needGoldTTimeout > 0) {
            _needGoldTTimeout -= Time.deltaTime;
            if (_needGoldTTimeout <= 0) NeedGoldText.gameObject.SetActive(false);
        }

        // Hide chest button
        if (_chestButtonTimeout > 0) {
            _chestButtonTimeout -= Time.deltaTime;
            if (_chestButtonTimeout <= 0) {
                _animChestButton.Play("Hide");
            }
        }

        // Combo
        if (ComboPoints > 0) {
            ComboTimer -= Time.deltaTime;
            if (ComboTimer <= 0) {
                ComboText.gameObject.SetActive(false);
                ComboPoints = 0;
            }
        }

        // Coin Counter
        if (CounterCoins != GameController.Coins) {
            CoinCounter.text = "" + GameController.Coins;
            CounterCoins = GameController.Coins;
            GetComponent<AudioSource>().PlayOneShot(CoinSound);
        }

        //you found text.
        if (YouFoundWeaponTextTimeout > 0) {
            YouFoundWeaponTextTimeout -= Time.deltaTime;
            if (YouFoundWeaponTextTimeout <= 0) YouFoundWeaponfText.gameObject.SetActive(false);
        }

        // Delayed reveal of the king's chest reward.
        if (_kingsChestInfoTimer > 0) {
            _kingsChestInfoTimer -= Time.deltaTime;
            if (_kingsChestInfoTimer <= 0) KingsChestWindowInfo();
        }
    }

    /// <summary>
    /// Refreshes the coin target position on the physics step for readers of CoinsTargetPos.
    /// </summary>
    void FixedUpdate() {
        CoinsTargetPos = _coinsTargetTransform.position;
    }

    #region StartMenu

    /// <summary>
    /// Shows the "need gold" text for 2 seconds, after which Update hides it.
    /// </summary>
    public void NeedGoldTextAppear() {
        NeedGoldText.gameObject.SetActive(true);
        _needGoldTTimeout = 2;
    }

    /// <summary>
    /// Hides the found-armor display by playing "ArmorHide" and turning off its two texts.
    /// </summary>
    public void ResetChest() {
        _armorAnim.Play("ArmorHide");
        FindName.gameObject.SetActive(false);
        YouFoundText.gameObject.SetActive(false);
    }

    /// <summary>
    /// Commits the highlighted armor if it differs from the equipped one. It equips the armor in
    /// the store inventory, records it in GameData, updates CurCharIndex and resets the game. When
    /// the highlighted armor is already equipped, nothing happens.
    /// </summary>
    public void SetNewArmor() {
        if (GameController.CurCharIndex != ActiveArmorButton) {
            StoreInventory.EquipVirtualGood(GameController.CharacterList[ActiveArmorButton].Id);
            GameData.Characters.Use(GameController.CharacterList[ActiveArmorButton].Id);
            GameController.CurCharIndex = ActiveArmorButton;
            GameController.GameReset();
        }
    }

    /// <summary>
    /// Refreshes ownership and the "to play" flags, then fills each helmet image from its
    /// character. The preview sprite is used when set, otherwise the character's SpriteRenderer
    /// sprite. Child 0 of each image is shown for armors not owned, and child 1 for armors in
    /// CharactersToPlay. ArmorImages must not be longer than CharacterList, AvailableArmors or
    /// CharactersToPlay.
    /// </summary>
    public void ShowArmor() {
        GameController.ArmorAvlCheck();
        GameController.CharactersToPlaySet();
        for (int i = 0; i < ArmorImages.Count; i++) {
            // Unity's implicit bool conversion treats an unassigned or destroyed sprite as false
            // here.
            if (!GameController.CharacterList[i].SpriteForPrev) {
                ArmorImages[i].GetComponent<Image>().sprite = GameController.CharacterList[i].GetComponent<SpriteRenderer>().sprite;
            }
            else {
                ArmorImages[i].GetComponent<Image>().sprite = GameController.CharacterList[i].SpriteForPrev;
            }
            ArmorImages[i].GetComponent<Image>().SetNativeSize();

            // NOT
            if (!GameController.AvailableArmors[i]) {
                ArmorImages[i].transform.GetChild(0).gameObject.SetActive(true);
            }
            else {
                ArmorImages[i].transform.GetChild(0).gameObject.SetActive(false);
            }

            if (GameController.CharactersToPlay[i]) {
                ArmorImages[i].transform.GetChild(1).gameObject.SetActive(true);
            }
            else {
                ArmorImages[i].transform.GetChild(1).gameObject.SetActive(false);
            }
        }


        // The window opens on the equipped armor, which becomes the highlighted one through
        // CheckArmor.
        ArmorWindow.gameObject.SetActive(true);
        _armorWinAnim.Play("WindowAppear");

        CurArmorName.text = LocalizationText.GetText(GameController.CharacterList[GameController.CurCharIndex].Name);
        CheckArmor(GameController.CurCharIndex);

        _uncheckedArmor = 0;
    }

    public void CheckArmor(int armorIndex) {
        // Clicking the armor that is already selected does nothing, which skips another fitting
        // and store lookup, unless its buy button no longer matches whether it is owned.
        if (ActiveArmorButton != armorIndex || BuyArmorButton.gameObject.activeSelf == GameController.AvailableArmors[armorIndex]) {
            ActiveArmorButton = armorIndex;
            CurArmorName.text = LocalizationText.GetText(GameController.CharacterList[armorIndex].Name);
            GameController.CharacterFitting(armorIndex);

            // Owned armors get the play button. Unowned ones get the buy button with a price read
            // from the store.
            if (GameController.AvailableArmors[armorIndex]) {
                ArmorWindowPlayButton.gameObject.SetActive(true);
                BuyArmorButton.gameObject.SetActive(false);
            }
            else {
                BuyArmorButton.gameObject.SetActive(true);
                ArmorWindowPlayButton.gameObject.SetActive(false);

                // The Red Dragon is sold for 300 stars, outside the store, as on BuySkinButton.
                if (GameController.CharacterList[armorIndex].Id == "red_dragon_armor") {
                    ArmorPrice.text = "300";
                    return;
                }

                // The cast to PurchaseWithMarket requires the store item to be sold for real
                // money; any other purchase type throws InvalidCastException here.
                PurchasableVirtualItem storeItem =
                    (PurchasableVirtualItem)StoreInfo.GetItemByItemId(GameController.CharacterList[armorIndex].Id);

                var purchasetypes = storeItem.PurchaseType;
                MarketItem mi = ((PurchaseWithMarket)purchasetypes).MarketItem;
                ArmorPrice.text = mi.MarketPriceAndCurrency;
            }
        }
    }

    /// <summary>
    /// Closes the armor window. If the highlighted armor is owned and not yet equipped, it ends any
    /// running test drive, equips and records it, and clears its "to play" flag while keeping
    /// CharsToPlayCount at zero or above. If it is not owned, the equipped armor is fitted again so
    /// the preview does not stay on an unowned one. Unlike SetNewArmor, it does not call GameReset.
    /// </summary>
    public void HideArmor() {
        if (GameController.AvailableArmors[ActiveArmorButton]) {
            if (GameController.CurCharIndex != ActiveArmorButton) {

                if (GameData.Characters.IsTestDriveActive) GameController.StopTestDrive();

                StoreInventory.EquipVirtualGood(GameController.CharacterList[ActiveArmorButton].Id);
                GameData.Characters.Use(GameController.CharacterList[ActiveArmorButton].Id);
                GameController.CurCharIndex = ActiveArmorButton;

                if (GameController.CharactersToPlay[ActiveArmorButton]) {
                    GameController.CharactersToPlay[ActiveArmorButton] = false;
                    if (GameController.CharsToPlayCount > 0) GameController.CharsToPlayCount--;
                }
            }
        }
        else {
            GameController.CharacterFitting(GameController.CurCharIndex);
        }
        _armorWinAnim.Play("WindowHide");
    }

    /// <summary>
    /// Discards the highlighted choice and restores the equipped armor's look.
    /// </summary>
    public void CloseArmor() {
        _armorWinAnim.Play("WindowHide");
        GameController.CharacterFitting(GameController.CurCharIndex);
    }

    /// <summary>
    /// Scrolls the armor window so the helmet sits in the middle; isChecked also selects it.
    /// </summary>
    public void CenterArmorWindowOnHelmet(int helmetIndex, bool isChecked) {
        // Maps the index onto the 0-to-1 scroll range. With 10 helmets, index 0 gives 0 (left
        // edge), index 9 gives 1 (right edge) and index 3 gives 3/9, about 0.33.
        ArmorWindowScrollRect.horizontalNormalizedPosition = (float)helmetIndex / (ArmorImages.Count - 1);
        if (isChecked) CheckArmor(helmetIndex);
    }

    /// <summary>
    /// Shows every start-menu element. The armor icon jumps while CharsToPlayCount is above zero,
    /// and the roulette icon jumps when the coins cover RoulettePlayPrice. From session 5 on, the
    /// tower area shows one of three states.
    /// </summary>
    public void ShowStartMenu() {
        IsUiActive = true;
        GameController.CharactersToPlaySet();
        ArmorButton.gameObject.SetActive(true);
        _animArmorButton.Play("Appear");
        if(GameController.CharsToPlayCount > 0){
            _animArmorButtonIcon.Play("Jumping");
        }else{
            _animArmorButtonIcon.Play("Idle");
        }

        ChestButton.gameObject.SetActive(true);
        _animChestButton.Play("Appear");
        if(GameController.Coins >= GameController.RouletteHouse.RoulettePlayPrice){
            _animRouletteButtonIcon.Play("Jumping");
        }else{
            _animRouletteButtonIcon.Play("Idle");
        }

        TapText.gameObject.SetActive(true);

        // At tower level 5 or above, the upgrade button is shown but disabled, with the
        // coming-soon image. Otherwise, if both the in-game coins and the store balance cover the
        // price, a flashing button appears. If not, a progress bar appears instead.
        if(GameController.PlayerSessionNum >= 5)
        {
            if (HeroTower.TowerLevel >= 5)
            {
                UpgradeTowerButton.gameObject.SetActive(true);
                UpgradeTowerButton.enabled = false;
                TUComingSoon.gameObject.SetActive(true);
            }
            else if (GameController.Coins >= HeroTower.FirstPrice + HeroTower.Tower.Count * HeroTower.PricePerFloor
            && StoreInventory.GetItemBalance("coins") >= HeroTower.FirstPrice + HeroTower.Tower.Count * HeroTower.PricePerFloor &&
                HeroTower.TowerLevel < 5)
            {
                UpgradeTowerBar.gameObject.SetActive(false);
                UpgradeTowerButton.gameObject.SetActive(true);
                _animUpgradeTowerButton.SetBool("Flashing", true);
                _animUpgradeTowerButton.SetBool("Idle", false);
                _animUpgradeTowerButton.Play("BlinkAppear");
            }
            else
            {
                UpgradeTowerButton.gameObject.SetActive(false);
                UpgradeTowerBar.gameObject.SetActive(true);
                _animUpgradeTowerBar.Play("Appear");
                // The coins times 40 is divided by the price in integer arithmetic before Floor.
                // For example, 150 coins toward a price of 250 gives 6000/250 = 24.
                UpgradeTowerBar.value = Mathf.Floor(40 * GameController.Coins / (HeroTower.FirstPrice + HeroTower.Tower.Count * HeroTower.PricePerFloor ));
                _animGoldToChestLine.Play("Appear");
                UpgradeTowerBarText.text = GameController.Coins.ToString() + "/" + (HeroTower.FirstPrice + HeroTower.Tower.Count * HeroTower.PricePerFloor).ToString();
            }
        }

        LogoText.gameObject.SetActive(true);
        _animLogo.Play("LogoAppear");

        CoinCounter.gameObject.SetActive(true);
        CoinImage.gameObject.SetActive(true);
        Score.gameObject.SetActive(true);
        BestScore.gameObject.SetActive(true);

        GoButton.gameObject.SetActive(true);

        // The screen is shown in its tutorial form when GameController.IsTutorial is set.
        StartMenuScreen.Show(!GameController.IsTutorial);
    }

    /// <summary>
    /// Plays the hide animations and turns the labels off at once. The animated buttons stay active
    /// until DeactivateStartMenu runs. Does nothing while IsUiActive is false.
    /// </summary>
    public void HideStartMenu() {
        if (!IsUiActive) return;

        StartMenuScreen.Hide();

        if (ArmorButton.IsActive()) {
            _animArmorButton.Play("Hide");
        }

        if (ChestButton.IsActive()) {
            _animChestButton.Play("Hide");
        }

        TapText.gameObject.SetActive(false);

        if (UpgradeTowerButton.IsActive()) {
            _animUpgradeTowerButton.Play("Hide");
        }
        if (UpgradeTowerBar.IsActive()) {
            _animUpgradeTowerBar.Play("Hide");
        }

        _animLogo.Play("LogoHide");

        CoinCounter.gameObject.SetActive(false);
        CoinImage.gameObject.SetActive(false);
        Score.gameObject.SetActive(false);
        BestScore.gameObject.SetActive(false);
    }

    // DeActivate after delay
    void DeactivateStartMenu() {
        ArmorButton.gameObject.SetActive(false);
        ChestButton.gameObject.SetActive(false);
        LogoText.gameObject.SetActive(false);
        UpgradeTowerButton.gameObject.SetActive(false);
        UpgradeTowerBar.gameObject.SetActive(false);
    }

    /// <summary>
    /// The start screen before the intro block: the tap text invites the tap that plays it.
    /// </summary>
    public void StartScreenIntro() {
        TapText.gameObject.SetActive(true);
        IsUiActive = true;
        StartMenuScreen.ShowIntro();
    }

    public void ShowCoins() {
        CoinCounter.gameObject.SetActive(true);
        CoinImage.gameObject.SetActive(true);
    }

    public void ShowBotPanel() {
        BotPanel.SetActive(true);
    }

    /// <summary>
    /// Activates the bottom panel first so its Animator can play "Rollout".
    /// </summary>
    public void RolloutBotPanel() {
        BotPanel.SetActive(true);
        BotPanel.GetComponent<Animator>().Play("Rollout");
    }

    public void RolldownBotPanel() {
        BotPanel.GetComponent<Animator>().Play("Rolldown");
    }
    #endregion

    #region Settings
    /// <summary>
    /// Hides the game-over buttons and syncs the toggles with the saved values. The mapping is
    /// inverted: a stored "NoBlood" or "Mute" of 1 leaves its toggle off. A missing key reads as 0,
    /// so both toggles start on.
    /// </summary>
    public void ShowSettings()
    {
        HideGameOverMenu();
        SettingsWindow.gameObject.SetActive(true);
        _settingsWinAnim.Play("DropDown");
        if (PlayerPrefs.GetInt("NoBlood") == 1) {
            NoBloodToggle.isOn = false;
        }
        else NoBloodToggle.isOn = true;
        if (PlayerPrefs.GetInt("Mute") == 1) {
            MuteToggle.isOn = false;
        }
        else MuteToggle.isOn = true;
    }
    /// <summary>
    /// Closes settings. If the game was paused, it restores time scale 1 and resumes play.
    /// Otherwise it returns to the game-over menu.
    /// </summary>
    public void HideSettings()
    {
        SettingsWindow.gameObject.SetActive(false);
        // Settings opened by the pause button: closing them resumes the run.
        if (GameController.IsGamePaused) {
            Time.timeScale = 1;
            GameController.IsGamePaused = false;
            return;
        }
        ShowGameOverMenu();
        GameController.isGameOver = true;
    }
    #endregion

    #region GameOver Menu

    /// <summary>
    /// Chooses what appears after a run ends. Session 5 has two special paths that show a single
    /// banner and return. Before session 5 only the normal buttons and best score appear. Later
    /// sessions may show one promotional banner, and otherwise a prize or progress line plus a
    /// king's reward line, with a rewarded-ad line sometimes added.
    /// </summary>
    public void GameOver(Texture2D tex)
    {
        GameOverScreen.TryToActivate();

        // In session 5, with no king's chest taken yet (stored count 0), only the king's reward
        // banner appears. With one taken and enough coins for a spin, only the prize line appears;
        // ShowGameOverMenu also returns early in that case.
        if (GameController.PlayerSessionNum == 5 && PlayerPrefs.GetInt("KingsChestNum") == 0)
        {

            KingsRewardLine.gameObject.SetActive(true);
            _animKingsRewardLine.Play("Appear");
            _giftBannerCounter += Random.Range(0, 2);
            return;

        }else if(GameController.PlayerSessionNum == 5 && PlayerPrefs.GetInt("KingsChestNum") == 1
            && GameController.Coins >= GameController.RouletteHouse.RoulettePlayPrice)
        {
            WinPrizeLine.gameObject.SetActive(true);
            _anmEndLine.Play("Appear");
            _chestBannerCounter++;
            _chestBannerCounter += Random.Range(0, 2);
            return;
        }

        ShowGameOverMenu();
        BestScore.gameObject.SetActive(true);
        BestScore.text = GameController.BestScore.ToString();

        if (GameController.PlayerSessionNum < 5) return;

        //chances for prizes
        if (GameController.NextGiftTime < UnbiasedTime.Instance.Now() 
            && Random.Range(1, 10) == 1 && GameController.PlayerSessionNum > 10) {
            // Shown only when a rate request is pending and the PlayerPrefs integer stored under
            // the current character's id is above 2.
            if (_isRateLineDue && PlayerPrefs.GetInt(GameController.PlayerCharacter.Id) > 2) {
                RateLine.gameObject.SetActive(true);
                _animRateLine.Play("Appear");
                _isRateLineDue = false;
                return;
            }
            //Item test drive offer
            if (GameData.Characters.IsTestDriveActive) {
                ShowBuySkinLine(GameData.Characters.TestDriveCharacterId, "Test_Drive");
                return;
            }
            //Black armor offer
            if (!GameController.AvailableArmors[1] && StoreInventory.GetItemBalance(GameController.CharacterList[1].Id) == 0 &&
                Random.Range(1, 15) == 1) {
                if (!GameData.Characters.IsTestDriveActive) ShowBuyPiggyBankLine("Offer");
                return;
            }
            if (Random.Range(1, 15) == 1) {
                if (!GameData.Characters.IsTestDriveActive) ShowBuySkinLine(0, "Offer");
                return;
            }
            // A 1-in-8 draw. It also requires that no test drive is running and that the
            // test-drive cooldown has passed.
            if (Random.Range(1, 9) == 1 && !GameData.Characters.IsTestDriveActive &&
                     GameController.NextTestDriveTime < UnbiasedTime.Instance.Now()) {
                ShowTestDriveLine();
                return;
            }
            // A 1-in-14 chance of the share-screenshot panel. If none of the draws above hit, the
            // method continues to the common lines below.
            if (Random.Range(1, 15) == 1) {
                ScrnShare(tex);
                return;
            }
        }

        // Values 2, 3 and 4 of 1 to 4 pass, a 3-in-4 chance.
        if (Random.Range(1, 5) > 1) {
            if (GameController.Coins >= GameController.RouletteHouse.RoulettePlayPrice) {
                WinPrizeLine.gameObject.SetActive(true);
                _anmEndLine.Play("Appear");
                _chestBannerCounter++;
                _chestBannerCounter += Random.Range(0, 2);
            }
            else {
                GoldToChestLine.gameObject.SetActive(true);
                // Same integer scale as the tower bar: 300 coins toward a price of 1000 gives
                // 12000/1000 = 12.
                GoldToPriseSlider.value = Mathf.Floor(40 * GameController.Coins / GameController.RouletteHouse.RoulettePlayPrice);
                _animGoldToChestLine.Play("Appear");
                GoldToChestNum.text = GameController.Coins.ToString() + "/" + GameController.RouletteHouse.RoulettePlayPrice.ToString();
            }
            

            // A due gift takes the place of the countdown line. If no gift is due, the countdown
            // appears with a 3-in-4 chance.
            if (GameController.NextGiftTime < UnbiasedTime.Instance.Now()) {
                KingsRewardLine.gameObject.SetActive(true);
                _animKingsRewardLine.Play("Appear");
                _giftBannerCounter += Random.Range(0, 2);
            }
            else if (Random.Range(1, 5) > 1) {
                ToNextKingsRewardLine.gameObject.SetActive(true);
                System.TimeSpan timeToGift = new System.TimeSpan();
                timeToGift = GameController.NextGiftTime - UnbiasedTime.Instance.Now();
                // After more than two chests, progress spans the whole GiftInterval. For example,
                // an interval of 3600 with 900 seconds left gives 40*2700/3600 = 30. Earlier, the
                // slider only moves in the last 180 seconds and otherwise keeps its previous
                // value.
                if (GameController.KingsChestNum > 2)
                {
                    ToNextKRSlider.value = Mathf.Floor(40f * (GameController.GiftInterval - (float)timeToGift.TotalSeconds) / GameController.GiftInterval);
                }
                else if (timeToGift.TotalSeconds < 180)
                {
                    ToNextKRSlider.value = Mathf.Floor(40f * (180f - (float)timeToGift.TotalSeconds) / 180f);
                }
                _animToNextKingsRewardLine.Play("Appear");
                // The text shows the Hours and Minutes components only, so any whole days in the
                // wait are left out.
                TimeToKingsRewardLineTimer.text = timeToGift.Hours.ToString() + "h. " + timeToGift.Minutes.ToString() + "m.";
                //We aren’t offering an ad reward if it isn’t ready
                if (GameController.PlayerSessionNum > 10 && GameSettings.NextAdTime.Value < UnbiasedTime.Instance.Now()
                    && ADManager.IsRewardReady){
                    AdLine.gameObject.SetActive(true);
                    _animAdLine.Play("Appear");
                    _adBannerCounter += Random.Range(0, 2);
                }
            }
        }

        // Preloads a rewarded ad for later banners when none is ready.
        if (GameController.PlayerSessionNum > 10 && !ADManager.IsRewardReady){
            ADManager.RequestRew();
        }

    }

    /// <summary>
    /// Shows the screenshot window. The image is restored to its start size and then stretched
    /// along the texture's longer side by the aspect ratio. For example, a 1920x1080 texture
    /// multiplies the width by about 1.78. The score and its label appear only when _isHS is true.
    /// </summary>
    public void NewHighScore(Texture2D tex, bool _isHS) {
        HideGameOverMenu();
        NewHighscoreWindow.gameObject.SetActive(true);
        RectTransform screenshotRect = HighScoreScreenShot.GetComponent<Image>().rectTransform;
        screenshotRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _highScoreShotStartRect.width);
        screenshotRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _highScoreShotStartRect.height);

        if (tex.width > tex.height) {
            float modRate = (float)tex.width / tex.height;
            screenshotRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, screenshotRect.rect.width * modRate);

        } else {
            float modRate = (float)tex.height / tex.width;
            screenshotRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, screenshotRect.rect.height * modRate);
        }


        // The sprite covers a rect the size of the current screen, starting at the texture's
        // lower-left corner.
        Sprite sprite = Sprite.Create(tex, new Rect(0, 0, Screen.width, Screen.height), new Vector2(0.0f, 0.0f));
        HighScoreScreenShot.GetComponent<Image>().sprite = sprite;
        _animHighscoreScreenShot.Play("Appear");
        _animNewHSWin.Play("DropDown");

        if (_isHS) {
            NewHighScoreText.gameObject.SetActive(true);
            _animNewHighScoreText.Play("Appear");
            NewHSWinScore.text = GameController.Points.ToString();
        }
        else {
            NewHighScoreText.gameObject.SetActive(false);
        }

        // A new high score also arms the rate-us banner for a later game over.
        if (_isHS) _isRateLineDue = true;
    }

    /// <summary>
    /// Same resizing as NewHighScore, applied to both the backing panel and the screenshot so they
    /// keep matching proportions.
    /// </summary>
    public void ScrnShare(Texture2D tex){

        ShareScreenshotBack.gameObject.SetActive(true);

        RectTransform backRect = ShareScreenshotBack.GetComponent<Image>().rectTransform;
        RectTransform screenshotRect = ShareScreenshot.GetComponent<Image>().rectTransform;

        backRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _shareBackStartRect.width);
        screenshotRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _shareScreenshotStartRect.width);
        backRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _shareBackStartRect.height);
        screenshotRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _shareScreenshotStartRect.height);


        if (tex.width > tex.height)
        {
            float modRate = (float)tex.width / tex.height;
            backRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, backRect.rect.width * modRate);
            screenshotRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, screenshotRect.rect.width * modRate);

        }
        else
        {
            float modRate = (float)tex.height / tex.width;
            backRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, backRect.rect.height * modRate);
            screenshotRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, screenshotRect.rect.height * modRate);
        }

        
        Sprite sprite = Sprite.Create(tex, new Rect(0, 0, Screen.width, Screen.height), new Vector2(0.0f, 0.0f));
        ShareScreenshot.GetComponent<Image>().sprite = sprite;
        _animShareScreenshotBack.Play("Appear");
    }

    // Hide GameOver elements
    public void HideGameOverMenu() {
        _animSettingsButton.Play("Hide");
        _animRestartButton.Play("Hide");
        _animLeaderboardsButton.Play("Hide");
        _animShareBotButton.Play("Hide");
        WinPrizeLine.gameObject.SetActive(false);
        ToNextKingsRewardLine.gameObject.SetActive(false);
        KingsRewardLine.gameObject.SetActive(false);
        AdLine.gameObject.SetActive(false);
        GoldToChestLine.gameObject.SetActive(false);
        RateLine.gameObject.SetActive(false);
        ShareScreenshotBack.gameObject.SetActive(false);
        TestDriveWindow.gameObject.SetActive(false);
        BuySkinLine.gameObject.SetActive(false);
        BuyPiggyBankLine.gameObject.SetActive(false);
    }

    // Show GameOver elements
    public void ShowGameOverMenu() {

        // Mirrors the session-5 prize branch in GameOver, so the prize line appears without the
        // buttons in that case.
        if (GameController.PlayerSessionNum == 5 && PlayerPrefs.GetInt("KingsChestNum") == 1
            && GameController.Coins >= GameController.RouletteHouse.RoulettePlayPrice) return;

        SettingsButton.gameObject.SetActive(true);
        _animSettingsButton.Play("Appear");

        RestartButtom.gameObject.SetActive(true);
        _animRestartButton.Play("Appear");

        LeaderboardsButton.gameObject.SetActive(true);
        _animLeaderboardsButton.Play("Appear");

        ShareBotButton.gameObject.SetActive(true);
        _animShareBotButton.Play("Appear");
    }

    /// <summary>
    /// Returns to the game-over state after the high-score window is dismissed.
    /// </summary>
    public void HighScoreHide() {
        _animNewHSWin.Play("GoUp");
        GameController.isGameOver = true;
    }

    #endregion

    #region GameStart Menus

    /// <summary>
    /// Clears all game-over UI for a new run. In session 3 the age request appears instead of the
    /// start menu; HideAgeRequest shows the start menu once it is answered.
    /// </summary>
    public void GameReset()
    {
        GameOverScreen.Hide(true);

        SettingsButton.gameObject.SetActive(false);
        RestartButtom.gameObject.SetActive(false);
        ShareBotButton.gameObject.SetActive(false);
        LeaderboardsButton.gameObject.SetActive(false);
        WinPrizeLine.gameObject.SetActive(false);
        ToNextKingsRewardLine.gameObject.SetActive(false);
        KingsRewardLine.gameObject.SetActive(false);
        AdLine.gameObject.SetActive(false);
        GoldToChestLine.gameObject.SetActive(false);
        RateLine.gameObject.SetActive(false);
        SettingsWindow.gameObject.SetActive(false);
        AdRewardWindow.gameObject.SetActive(false);
        _animLogo.Play("LogoAppear");
        NewHighScoreText.gameObject.SetActive(false);
        KingsChestWindow.gameObject.SetActive(false);
        ShareScreenshotBack.gameObject.SetActive(false);
        TestDriveWindow.gameObject.SetActive(false);
        BuySkinLine.gameObject.SetActive(false);
        BuyPiggyBankLine.gameObject.SetActive(false);
        ShareScreenshotBack.gameObject.SetActive(false);

        if (GameController.PlayerSessionNum == 3)
            ShowAgeRequest();
        else
        {
            ShowStartMenu();
            GoButton.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Hides the start menu as play begins. Objects are deactivated 2 seconds later by
    /// DeactivateStartMenu.
    /// </summary>
    public void GameStart()
    {
        StartMenuScreen.Hide();
        if (ArmorButton.IsActive()) _animArmorButton.Play("Hide");
        if (ChestButton.IsActive()) _animChestButton.Play("Hide");


        ArmorWindow.gameObject.SetActive(false);
        NewHighscoreWindow.gameObject.SetActive(false);
        BestScore.gameObject.SetActive(false);

        _animLogo.Play("LogoHide");
        TapText.gameObject.SetActive(false);
        if (UpgradeTowerButton.IsActive())
        {
            _animUpgradeTowerButton.Play("Hide");
        }
        if (UpgradeTowerBar.IsActive())
        {
            _animUpgradeTowerBar.Play("Hide");
        }


        Invoke("DeactivateStartMenu", 2);
        GoButton.gameObject.SetActive(false);

        // After session 10, a run with the character's stored PlayerPrefs value at 0 arms the
        // rate-us banner.
        if (GameController.PlayerSessionNum > 10 && PlayerPrefs.GetInt(GameController.PlayerCharacter.Id) == 0)
        {
            _isRateLineDue = true;
        }

    }

    /// <summary>
    /// Changes only the in-game total. The store balance and the saved resource value catch up
    /// later, for example in TowerUpgrade or KingsChestWindowInfo. The counter label follows on the
    /// next Update.
    /// </summary>
    public static void AddCoin(int CoinsNum)
    {
        GameController.Coins += CoinsNum;
    }

    /// <summary>
    /// Shows the text for 2.5 seconds, counted down in Update.
    /// </summary>
    public void YouFound(String Weapon) {
        YouFoundWeaponfText.gameObject.SetActive(true);
        YouFoundWeaponfText.text = "You Found " + Weapon;
        YouFoundWeaponTextTimeout = 2.5f;
    }
    #endregion

    #region Tower
    /// <summary>
    /// First raises the store's coin balance to match the in-game total when it is lower, and logs
    /// the difference as a source. Then, if both totals cover the price, it blocks further UI
    /// input, deducts the price from both, saves, raises the stored level and builds the floor.
    /// Otherwise it shows the need-gold text for 2 seconds. Either way, the price label is
    /// recomputed from Tower.Count.
    /// </summary>
    public void TowerUpgrade() {
        if (!IsUiActive) return;

        if(GameController.Coins > StoreInventory.GetItemBalance("coins"))
        {
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Coins",
                GameController.Coins - (int)StoreInventory.GetItemBalance("coins"), "Gameplay", "Coins");
            StoreInventory.GiveItem("coins", GameController.Coins - (int)StoreInventory.GetItemBalance("coins"));
        }
        if (GameController.Coins >= HeroTower.FirstPrice + HeroTower.Tower.Count * HeroTower.PricePerFloor
            && StoreInventory.GetItemBalance("coins") >= HeroTower.FirstPrice + HeroTower.Tower.Count * HeroTower.PricePerFloor) {
            HideStartMenu();
            UiDeactivator();
            StoreInventory.TakeItem("coins", HeroTower.FirstPrice + HeroTower.Tower.Count * HeroTower.PricePerFloor);

            GameController.Coins -= HeroTower.FirstPrice + HeroTower.Tower.Count * HeroTower.PricePerFloor;
            GameData.Resources.Coins.Value = GameController.Coins;

            GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "Coins", HeroTower.FirstPrice + HeroTower.Tower.Count * HeroTower.PricePerFloor,
                "TowerUpgrade", "Coins");

            // The level is saved first; the tower then adds its new floor.
            GameData.Tower.CurrentLevel.Value++;
            HeroTower.UpgradeTower();
            // Recomputed after UpgradeTower so the label reflects the tower's new floor count.
            TowerUpgradePriceInt = HeroTower.FirstPrice + HeroTower.Tower.Count * HeroTower.PricePerFloor;
            TowerUpgradePrice.text = TowerUpgradePriceInt.ToString();
        }// need gold text
        else {
            NeedGoldText.gameObject.SetActive(true);
            _needGoldTTimeout = 2;

            TowerUpgradePriceInt = HeroTower.FirstPrice + HeroTower.Tower.Count * HeroTower.PricePerFloor;
            TowerUpgradePrice.text = TowerUpgradePriceInt.ToString();
        }
    }

    /// <summary>
    /// Refreshes the price field and label from the tower's current floor count.
    /// </summary>
    public void TowerUpgradePriceSet()
    {
        TowerUpgradePriceInt = HeroTower.FirstPrice + HeroTower.Tower.Count * HeroTower.PricePerFloor;
        TowerUpgradePrice.text = TowerUpgradePriceInt.ToString();
    }

    #endregion

    #region Weapon finding
    /// <summary>
    /// Shows the item-found line for 2 seconds. For "Gold", the amount goes into ItemName at font
    /// size 50; any other name is localized into WeaponName. The sprite is chosen by exact name, so
    /// an unlisted name keeps the previous sprite.
    /// </summary>
    public void FindingAppear(string iName, int Num)
    {
        if (iName == "Gold")
        {
            ItemName.text = Num.ToString();
            ItemName.fontSize = 50;
        }
        else {
            WeaponName.text = LocalizationText.GetText(iName);
        }

        if (iName == "Sword")
        {
            WeaponImage.GetComponent<Image>().sprite = SwordItem;
        }
        else if (iName == "Long Sword")
        {
            WeaponImage.GetComponent<Image>().sprite = LongSwordItem;
        }
        else if (iName == "Bombs")
        {
            WeaponImage.GetComponent<Image>().sprite = BombsItem;
        }
        else if (iName == "Throwing Axe")
        {
            WeaponImage.GetComponent<Image>().sprite = ThrownAxeItem;
        }
        else if (iName == "Throwing Knives")
        {
            WeaponImage.GetComponent<Image>().sprite = ThrownKnivesItem;
        }else if(iName == "Gold")
        {
            WeaponImage.GetComponent<Image>().sprite = GoldItem;
        }
        WeaponImage.GetComponent<Image>().SetNativeSize();

        WeaponLine.gameObject.SetActive(true);
        _animWeapnLine.Play("Appear");
        Invoke("FindingHide", 2);
    }

    // The newer weapons show the same line under the old weapon names.
    public void FindingAppear(Assets.Scripts.Player.Weapons.WeaponType weaponType)
    {
        // Weapon types without a case show no line at all.
        switch (weaponType)
        {
            case Assets.Scripts.Player.Weapons.WeaponType.Sword:
                FindingAppear("Sword", 1);
                break;
            case Assets.Scripts.Player.Weapons.WeaponType.Bomb:
                FindingAppear("Bombs", 1);
                break;
            case Assets.Scripts.Player.Weapons.WeaponType.Axe:
                FindingAppear("Throwing Axe", 1);
                break;
            case Assets.Scripts.Player.Weapons.WeaponType.Knives:
                FindingAppear("Throwing Knives", 1);
                break;
        }
    }

    /// <summary>
    /// Invoked 2 seconds after FindingAppear.
    /// </summary>
    void FindingHide() {
        WeaponLine.gameObject.SetActive(false);
    }
    #endregion

    #region NotificationsManager

    /// <summary>
    /// Restores the game-over buttons after the notifications window closes.
    /// </summary>
    public void HideNotifWin()
    {
        ShowGameOverMenu();
        GameController.isGameOver = true;
    }

    #endregion

    #region Get Coins on Ads
    /// <summary>
    /// The menus' ad buttons: "gold" gives CoinsForAd coins, "reroll" spins the roulette again.
    /// The reward follows the AdManager's AdFinished for that tag.
    /// </summary>
    public void ShowRewardedAd(string adTag) {
        // Does nothing when no rewarded ad is loaded. The handler is attached before showing, and
        // it detaches itself on its first call, so each shown ad triggers one reward.
        if (!ADManager.IsRewardReady) return;
        Assets.Scripts.Services.AdManager.AdFinished += AdManagerOnAdFinished;
        ADManager.ShowRewardedAd(adTag);
    }

    /// <summary>
    /// Handles the finished ad by its tag. "gold" grants coins, closes whichever screen is open
    /// (game over or roulette house) and starts a 180-second ad cooldown. "reroll" spins the
    /// roulette again. Other tags only detach the handler.
    /// </summary>
    void AdManagerOnAdFinished(string adTag) {
        Assets.Scripts.Services.AdManager.AdFinished -= AdManagerOnAdFinished;
        if (adTag == "gold") {
            ShowAdReward();
            if (GameController.PlayerCharacter.IsDead) {
                HideGameOverMenu();
            }
            else if (GameController.LevelController.IsInRouletteHouse) {
                HideRouletteHouseUi();
            }
            GameSettings.NextAdTime.Value = UnbiasedTime.Instance.Now().AddSeconds(180);
        }
        else if (adTag == "reroll") {
            GameController.RouletteHouse.Reroll();
        }
    }

    /// <summary>
    /// Credits CoinsForAd to the store inventory, the in-game total and the saved value, and logs
    /// it as an ad-reward source.
    /// </summary>
    public void ShowAdReward() {
        AdRewardWindow.gameObject.SetActive(true);
        CloseAdReward.gameObject.SetActive(true);
        AdRewarCoins.text = GameController.AdManager.CoinsForAd.ToString();
        _animAdRewardWin.Play("DropDown");
        StoreInventory.GiveItem("coins", GameController.AdManager.CoinsForAd);
        GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Coins",
            GameController.AdManager.CoinsForAd, "ADS_Reward", "Coins");
        GameController.Coins += GameController.AdManager.CoinsForAd;
        GameData.Resources.Coins.Value = GameController.Coins;
    }

    /// <summary>
    /// Closes the reward window and reopens the screen it covered. ShowRouletteHouseUi returns
    /// early while IsUiActive is false, so the flag is set just for that call and cleared again
    /// afterwards.
    /// </summary>
    public void HideAdReward() {

        AdRewardWindow.gameObject.SetActive(false);
        CloseAdReward.gameObject.SetActive(false);

        if (GameController.PlayerCharacter.IsDead) {
            ShowGameOverMenu();
            GameController.isGameOver = true;
        }
        else
        {
            if (GameController.LevelController.IsInRouletteHouse)
            {
                IsUiActive = true;
                ShowRouletteHouseUi();
                IsUiActive = false;
            }
        }
    }
    #endregion

    #region InApps
    /// <summary>
    /// Tries a star purchase first. When BuyForStars reports it handled the buy, the real-money
    /// purchase is skipped.
    /// </summary>
    public void BuyArmor()
    {
        if (Assets.Scripts.UI.Components.BuySkinButton.BuyForStars(ActiveArmorButton)) return;
        InAppManager.BuyArmor(GameController.CharacterList[ActiveArmorButton].Id, "Armor_Window");
    }

    /// <summary>
    /// Closes the armor, start and game-over UI and shows the purchased armor. If the store holds
    /// none of it, one unit is granted and the armor is marked available. The analytics count runs
    /// before that mark, so it reflects armors owned before this one and skips the list's last
    /// entry. CurCharIndex changes, but the armor is not equipped in the store.
    /// </summary>
    public void ShowPurchaseWindow(int _armorIndex)
    {
        HideArmor();
        HideStartMenu();
        HideGameOverMenu();
        _uncheckedArmor = 0;
        PurchaseWindow.gameObject.SetActive(true);
        _animPurchaseWindow.Play("DropDown");
        if (!GameController.CharacterList[_armorIndex].SpriteForPrev)
        {
            PurchasedArmor.GetComponent<Image>().sprite = GameController.CharacterList[_armorIndex].GetComponent<SpriteRenderer>().sprite;
        }
        else
        {
            PurchasedArmor.GetComponent<Image>().sprite = GameController.CharacterList[_armorIndex].SpriteForPrev;
        }
        PurchasedArmor.GetComponent<Image>().SetNativeSize();
        _animPurchasedArmor.Play("ArmorAppear");

        if (StoreInventory.GetItemBalance(GameController.CharacterList[_armorIndex].Id) == 0)
        {
            StoreInventory.GiveItem(GameController.CharacterList[_armorIndex].Id, 1);
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Armor", 1, "Wheel", GameController.CharacterList[_armorIndex].Id);

            int ownedArmors = 0;
            for (int i = 0; i < GameController.AvailableArmors.Length - 1; i++) {
                if (GameController.AvailableArmors[i]) ownedArmors++;
            }
            if (ownedArmors == 2) GameAnalytics.NewDesignEvent("FirstArmor");
            if (ownedArmors == 3) GameAnalytics.NewDesignEvent("SecondArmor");

            GameController.AvailableArmors[_armorIndex] = true;
            YouFoundText.text = LocalizationText.GetText("You Found");

            CongratsText.gameObject.SetActive(true);
            _isRateLineDue = true;
        }
        else
        {
            YouFoundText.text = LocalizationText.GetText("Already in the collection");
        }

        FindName.text = LocalizationText.GetText(GameController.CharacterList[_armorIndex].Name);
        GameController.CurCharIndex = _armorIndex;
    }

    /// <summary>
    /// ItemsManager has already unlocked the armor; isFirstPurchase picks the "found" or "already
    /// in the collection" text. Armors come one at a time, so count is not shown.
    /// </summary>
    public void ShowPurchaseWindow(int _armorIndex, bool isFirstPurchase, int count)
    {
        ShowPurchaseWindow(_armorIndex);
        // Overrides the text chosen by the single-argument overload, which looks only at the store
        // balance.
        YouFoundText.text = LocalizationText.GetText(isFirstPurchase ? "You Found" : "Already in the collection");
    }

    /// <summary>
    /// Returns to the start menu after the purchase window closes.
    /// </summary>
    public void HidePurchaseWindow()
    {
        PurchaseWindow.gameObject.SetActive(false);
        ShowStartMenu();
    }

    /// <summary>
    /// Grants armor 1 and 20000 coins. The coins go into the store inventory, the in-game total and
    /// the saved value. The armor is marked available and becomes the current character.
    /// </summary>
    public void ShowPiggyPurchaseWindow()
    {
        HideGameOverMenu();
        PurchasePiggyWindow.gameObject.SetActive(true);
        _animPurchasePiggyWindow.Play("DropDown");
        _animPurchasedPiggy.Play("ArmorAppear");


        StoreInventory.GiveItem(GameController.CharacterList[1].Id, 1);
        GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Armor", 1, "Bunner", GameController.CharacterList[1].Id);

        GameController.AvailableArmors[1] = true;

        _isRateLineDue = true;

        GameController.CurCharIndex = 1;

        FindName.text = GameController.CharacterList[1].Name;

        StoreInventory.GiveItem("coins", 20000);
        GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Coins", 20000,
            "Piggy_purchase", "Coins");
        GameController.Coins += 20000;
        GameData.Resources.Coins.Value = GameController.Coins;
    }

    /// <summary>
    /// Returns to the start menu after the piggy purchase window closes.
    /// </summary>
    public void HidePiggyPurchaseWindow()
    {
        PurchasePiggyWindow.gameObject.SetActive(false);
        ShowStartMenu();

    }
    #endregion

    #region RateUs
    /// <summary>
    /// Opens the store page and logs a design event carrying the session number.
    /// </summary>
    public void RateUs()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");
        GameAnalytics.NewDesignEvent("RateButton", GameController.PlayerSessionNum);
    }
    #endregion

    #region _KingsChestWindow

    /// <summary>
    /// Resets the window to its closed-chest state, where only the open button and the take-reward
    /// text are visible.
    /// </summary>
    public void ShowKingsChestWindow()
    {
        KingsChestWindow.gameObject.SetActive(true);
        _animKingsChestWindow.Play("DropDown");
        KingsChestWindowChest.gameObject.SetActive(true);
        _animKingsChestWindowChest.Play("Appear");
        KingsChestWindowOpenButton.gameObject.SetActive(true);
        KingsChestWinTakeRewardText.gameObject.SetActive(true);
        KingsChestNoButton.gameObject.SetActive(false);
        KingsChestYesButton.gameObject.SetActive(false);
        KingsChestRemindText.gameObject.SetActive(false);
        KingsChestPlayButton.gameObject.SetActive(false);
        KingsChestTimeToRewardText.gameObject.SetActive(false);
        KingsChestWinTimeText.gameObject.SetActive(false);
        KingsChestWinTotalGoldText.gameObject.SetActive(false);
        KingsChestParticle.gameObject.SetActive(false);
    }

    /// <summary>
    /// Clears the chest and buttons, plays "GoUp" on the window and marks the game as over.
    /// </summary>
    public void HideKingsChestWindow() {
        KingsChestWindowChest.gameObject.SetActive(false);
        KingsChestNoButton.gameObject.SetActive(false);
        KingsChestYesButton.gameObject.SetActive(false);
        KingsChestPlayButton.gameObject.SetActive(false);

        _animKingsChestWindow.Play("GoUp");
        GameController.isGameOver = true;
        Debug.Log("KW");
    }

    // After a progress sync has reset the run, the king's chest window greets the player.
    public void TEMP_ShowKingsChestWindowAfterProgressSync()
    {
        ShowKingsChestWindow();
    }
    /// <summary>
    /// Plays the opening animation and shows the reward 2 seconds later through the invoked
    /// KingsChestWindowInfo.
    /// </summary>
    public void OpenKingChest()
    {
        _animKingsChestWindowChest.Play("ChestOpening");
        KingsChestParticle.gameObject.SetActive(true);
        Invoke("KingsChestWindowInfo", 2f);
        KingsChestWinTakeRewardText.text = LocalizationText.GetText("Total Reward"); 
    }

    /// <summary>
    /// Grants and shows the chest reward. While the stored chest count is 0 or 1, the reward is
    /// exactly RoulettePlayPrice, the amount GameOver and ShowRouletteHouseUi compare coins
    /// against. Later chests draw from KingChestRewards. The store balance is raised to match the
    /// in-game total, then the buttons are chosen and the next gift is scheduled.
    /// </summary>
    public void KingsChestWindowInfo()
    {
        int Reward = 0;
        if (PlayerPrefs.GetInt("KingsChestNum") > 1)
        {
            // Random.Range with int bounds excludes the upper bound, so any entry of
            // KingChestRewards can come out.
            Reward = GameController.KingChestRewards[Random.Range(0, GameController.KingChestRewards.Length)];
        }
        else if (PlayerPrefs.GetInt("KingsChestNum") < 2)
        {
            Reward = GameController.RouletteHouse.RoulettePlayPrice;
        }

        GameController.Coins += Reward;
        if (GameController.Coins > StoreInventory.GetItemBalance("coins"))
        {
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Coins",
                GameController.Coins - StoreInventory.GetItemBalance("coins"), "Gift", "Coins");
            StoreInventory.GiveItem("coins", GameController.Coins - StoreInventory.GetItemBalance("coins"));
        }
        GameData.Resources.Coins.Value = GameController.Coins;

        if(GameController.KingsChestNum == 0)
        {
            GameAnalytics.NewDesignEvent("FirstKingsChest");
        }else if(GameController.KingsChestNum == 1)
        {
            GameAnalytics.NewDesignEvent("SecondKingsChest");
        }
        
        KingsChestTimeToRewardText.gameObject.SetActive(true);
        KingsChestWinTimeText.gameObject.SetActive(true);
        KingsChestWinTotalGoldText.gameObject.SetActive(true);
        KingsChestWinTotalGoldText.text = Reward.ToString();
        // For the first chest only the play button appears. Later, if notifications are off and
        // have not been asked about, yes/no buttons and the reminder text appear. If they are on,
        // an iOS notification is scheduled.
        if (PlayerPrefs.GetInt("KingsChestNum") == 0)
        {
            KingsChestNoButton.gameObject.SetActive(false);
            KingsChestYesButton.gameObject.SetActive(false);
            KingsChestRemindText.gameObject.SetActive(false);
            KingsChestPlayButton.gameObject.SetActive(true);
        }
        else if (PlayerPrefs.GetInt("KingsChestNum") > 0 && !NotificationsManager.CheckNotificationsEnebled()
            && PlayerPrefs.GetInt("NotifAsk") != 1)
        {
            KingsChestNoButton.gameObject.SetActive(true);
            KingsChestYesButton.gameObject.SetActive(true);
            KingsChestRemindText.gameObject.SetActive(true);
            KingsChestPlayButton.gameObject.SetActive(false);
        }
        else if (NotificationsManager.CheckNotificationsEnebled()){
            KingsChestNoButton.gameObject.SetActive(false);
            KingsChestYesButton.gameObject.SetActive(false);
            KingsChestRemindText.gameObject.SetActive(false);
            KingsChestPlayButton.gameObject.SetActive(true);
            NotificationsManager.ScheduleNotificationIOS();
        }
        else
        {
            KingsChestNoButton.gameObject.SetActive(false);
            KingsChestYesButton.gameObject.SetActive(false);
            KingsChestRemindText.gameObject.SetActive(false);
            KingsChestPlayButton.gameObject.SetActive(true);
        }

        // The countdown is read right after scheduling and clamped to zero if the next gift time
        // has already passed.
        GameController.ScheduleGift();
        System.TimeSpan timeToGift = new System.TimeSpan();
        if (GameController.NextGiftTime < UnbiasedTime.Instance.Now())
        {
            timeToGift = new System.TimeSpan(0, 0, 0);
        }
        else
        {
            timeToGift = GameController.NextGiftTime - UnbiasedTime.Instance.Now();
        }
        // Shows hours, minutes and seconds components, so any whole days are left out.
        KingsChestWinTimeText.text = timeToGift.Hours.ToString() + "h. " + timeToGift.Minutes.ToString() + "m. " + timeToGift.Seconds.ToString() + "s.";
    }
    #endregion

    #region TEST DRIVE Line

    /// <summary>
    /// Blocks the menu actions gated by IsUiActive until something sets it true again.
    /// </summary>
    public void UiDeactivator()
    {
        IsUiActive = false;
    }

    /// <summary>
    /// Re-enables input at an intro pause. From the second intro block on, it shows the unlock line
    /// and hides it 5 seconds later.
    /// </summary>
    public void IntroPause()
    {
        TapText.gameObject.SetActive(true);
        IsUiActive = true;
        if (GameController.IntroBlock == 0) return;
        UnlockLine.gameObject.SetActive(true);
        _animUnlockLine.Play("Appear");
        Invoke("HideUnlockLine", 5f);
    }

    public void HideUnlockLine()
    {
        _animUnlockLine.Play("Hide");
    }


    /// <summary>
    /// Collects unowned armors flagged for test drive, from index 2 up to one before the last
    /// entry. With fewer than three it shows nothing. Three distinct candidates are drawn by
    /// redrawing on repeats; the minimum of three guarantees those loops can finish.
    /// </summary>
    public void ShowTestDriveLine()
    {
        List<int> avaliableItems = new List<int>();

        for (int i = 2; i < GameController.AvailableArmors.Length - 1; i++)
        {
            if (!GameController.AvailableArmors[i] && GameController.ArmorsForTestDrive[i])
            {
                avaliableItems.Add(i);

            }
        }

        if (avaliableItems.Count < 3)
        {
            return;
        }

        TestDriveWindow.gameObject.SetActive(true);
        _animtestDrWin.Play("Appear");

        {
            _inTestItem1 = avaliableItems[Random.Range(0, avaliableItems.Count)];

            if (!GameController.CharacterList[_inTestItem1].SpriteForPrev)
            {
                TestDriveItem1.GetComponent<Image>().sprite =
                    GameController.CharacterList[_inTestItem1].gameObject.GetComponent<SpriteRenderer>().sprite;
            }
            else
            {
                TestDriveItem1.GetComponent<Image>().sprite = GameController.CharacterList[_inTestItem1].SpriteForPrev;
            }

            TestDriveItem1.GetComponent<Image>().SetNativeSize();



            _inTestItem2 = avaliableItems[Random.Range(0, avaliableItems.Count)];
            while (_inTestItem2 == _inTestItem1)
            {
                _inTestItem2 = avaliableItems[Random.Range(0, avaliableItems.Count)];
            }
            if (!GameController.CharacterList[_inTestItem2].SpriteForPrev)
            {
                TestDriveItem2.GetComponent<Image>().sprite =
                    GameController.CharacterList[_inTestItem2].gameObject.GetComponent<SpriteRenderer>().sprite;
            }
            else
            {
                TestDriveItem2.GetComponent<Image>().sprite = GameController.CharacterList[_inTestItem2].SpriteForPrev;
            }
            TestDriveItem2.GetComponent<Image>().SetNativeSize();

            _inTestItem3 = avaliableItems[Random.Range(0, avaliableItems.Count)];
            while (_inTestItem3 == _inTestItem2 || _inTestItem3 == _inTestItem1)
            {
                _inTestItem3 = avaliableItems[Random.Range(0, avaliableItems.Count)];
            }
            if (!GameController.CharacterList[_inTestItem3].SpriteForPrev)
            {
                TestDriveItem3.GetComponent<Image>().sprite =
                    GameController.CharacterList[_inTestItem3].gameObject.GetComponent<SpriteRenderer>().sprite;
            }
            else
            {
                TestDriveItem3.GetComponent<Image>().sprite = GameController.CharacterList[_inTestItem3].SpriteForPrev;
            }
            TestDriveItem3.GetComponent<Image>().SetNativeSize();
        }
    }

    /// <summary>
    /// Starts a test drive on the armor in slot 1, 2 or 3. Any other value starts nothing but still
    /// sets the cooldown. The next offer is pushed 7200 seconds ahead and saved as
    /// DateTime.ToBinary text.
    /// </summary>
    public void StartTestDrive(int item)
    {
        TestDriveWindow.gameObject.SetActive(false);
        if(item == 1)
        {
            GameController.StartTestDrive(_inTestItem1);
        }
        if (item == 2)
        {
            GameController.StartTestDrive(_inTestItem2);
        }
        if (item == 3)
        {
            GameController.StartTestDrive(_inTestItem3);
        }

        GameController.NextTestDriveTime = UnbiasedTime.Instance.Now().AddSeconds(7200);
        PlayerPrefs.SetString("NextTestDriveTime",
            GameController.NextTestDriveTime.ToBinary().ToString());
    }

    #endregion

    #region Armor and Piggy line buy
    /// <summary>
    /// Shows a buy banner for the given CharacterList index. An item of 0 means "draw one": an
    /// unowned armor is picked from index 2 up to one before the last, and the method returns if
    /// none remain. The price comes from the store, so the item must be a market purchase.
    /// </summary>
    public void ShowBuySkinLine(int item, string source)
    {
        if(item == 0)
        {
            List<int> avaliableItems = new List<int>();

            for (int i = 2; i < GameController.AvailableArmors.Length - 1; i++)
            {
                if (!GameController.AvailableArmors[i])
                {
                    avaliableItems.Add(i);
                }
            }

            if (avaliableItems.Count == 0) return;

            {
                item = avaliableItems[Random.Range(0, avaliableItems.Count - 1)];
            }
        }
        {
            BuySkinLine.gameObject.SetActive(true);
            _animBuySkinLine.Play("Appear");

            if (!GameController.CharacterList[item].SpriteForPrev)
            {
                BuyItem.GetComponent<Image>().sprite =
                    GameController.CharacterList[item].gameObject.GetComponent<SpriteRenderer>().sprite;
            }
            else
            {
                BuyItem.GetComponent<Image>().sprite = GameController.CharacterList[item].SpriteForPrev;
            }
            BuyItem.GetComponent<Image>().SetNativeSize();

            BuyItemName.text = LocalizationText.GetText(GameController.CharacterList[item].Name);
            _offeredItem = item;


            PurchasableVirtualItem storeItem =
                (PurchasableVirtualItem)StoreInfo.GetItemByItemId(GameController.CharacterList[item].Id);

            var purchasetypes = storeItem.PurchaseType;
            MarketItem mi = ((PurchaseWithMarket)purchasetypes).MarketItem;
            BuyItemPrice.text = mi.MarketPriceAndCurrency;
        }
    }

    /// <summary>
    /// Ends a running test drive before the banner purchase starts.
    /// </summary>
    public void BuyArmorGo()
    {
        if (GameData.Characters.IsTestDriveActive) GameController.StopTestDrive();
        InAppManager.BuyArmor(GameController.CharacterList[_offeredItem].Id, "Banner");
    }

    /// <summary>
    /// Shows armor 1's store price on the piggy-bank banner. The _offer argument is not read.
    /// </summary>
    public void ShowBuyPiggyBankLine(string _offer)
    {
        BuyPiggyBankLine.gameObject.SetActive(true);
        _animBuyPiggyBankLine.Play("Appear");
        PurchasableVirtualItem storeItem =
            (PurchasableVirtualItem)StoreInfo.GetItemByItemId(GameController.CharacterList[1].Id);

        var purchasetypes = storeItem.PurchaseType;
        MarketItem mi = ((PurchaseWithMarket)purchasetypes).MarketItem;
        BuyPyggyPrice.text = mi.MarketPriceAndCurrency;
    }

    public void BuyPiggy()
    {
        InAppManager.BuyArmor(GameController.CharacterList[1].Id, "Banner");

    }

    #endregion

    #region Settings Buttons

    /// <summary>
    /// The toggle is on when blood is shown, so the saved and game values are the inverse: on
    /// writes "NoBlood" 0, off writes 1.
    /// </summary>
    public void NoBloodSet(bool value) {
        if (value) {
            PlayerPrefs.SetInt("NoBlood", 0);
            GameController.IsNoBlood = false;
        }
        else {
            PlayerPrefs.SetInt("NoBlood", 1);
            GameController.IsNoBlood = true;
        }
    }

    /// <summary>
    /// On means sound: volume 1 and "Mute" 0. Off sets the global listener volume to 0 and saves 1.
    /// </summary>
    public void Mute(bool value) {
        if (value) {
            PlayerPrefs.SetInt("Mute", 0);
            AudioListener.volume = 1;
        }
        else {
            PlayerPrefs.SetInt("Mute", 1);
            AudioListener.volume = 0;
        }
    }

    #endregion

    #region AgeRequest

    /// <summary>
    /// Shown by GameReset in session 3.
    /// </summary>
    public void ShowAgeRequest()
    {
            AgeRequestWin.gameObject.SetActive(true);
            _animAgeRequestWin.Play("DropDown");
    }

    /// <summary>
    /// Destroys the window object once answered, then shows the start menu.
    /// </summary>
    public void HideAgeRequest()
    {
        AgeRequestWin.gameObject.SetActive(false);
        Destroy(AgeRequestWin.gameObject);
        ShowStartMenu();
    }

    #endregion

    #region RouletteHouseUi
    /// <summary>
    /// Requires IsUiActive. With enough coins, the prize button appears. Otherwise a progress bar
    /// shows, along with one ad option: a get-coins button when the cooldown has passed and an ad
    /// is loaded; a load request when the cooldown has passed but none is loaded; or a cooldown bar
    /// in the last 180 seconds when an ad is ready.
    /// </summary>
    public void ShowRouletteHouseUi(){
        if (!IsUiActive) return;

        RouletteHouseWindow.gameObject.SetActive(true);
        _animRouletteHW.Play("Appear");
        CoinCounter.gameObject.SetActive(true);
        CoinImage.gameObject.SetActive(true);

        if(GameController.Coins >= GameController.RouletteHouse.RoulettePlayPrice)
        {
            WinNewArmorText.gameObject.SetActive(true);
            SetPriseseButton.gameObject.SetActive(true);
            _animSetPrisesButton.Play("Appear");
        }else
        {
            SetPriseBar.gameObject.SetActive(true);
            _animSetPriseBar.Play("Appear");
            SetPriseBarText.text = GameController.Coins
                + "/" + GameController.RouletteHouse.RoulettePlayPrice.ToString();
            SetPriseBar.value = Mathf.Floor(40 * GameController.Coins / GameController.RouletteHouse.RoulettePlayPrice);
            if (GameSettings.NextAdTime.Value < UnbiasedTime.Instance.Now()){
                if (ADManager.IsRewardReady){
                    GetCoinRoulettButton.gameObject.SetActive(true);
                    _animGetCoinRoulettButton.Play("Appear");
                }else{
                    ADManager.RequestRew();
                }
            }else if(GameSettings.NextAdTime.Value > UnbiasedTime.Instance.Now() 
                && ADManager.IsRewardReady){
                System.TimeSpan timeToAd = new System.TimeSpan();
                timeToAd = GameSettings.NextAdTime.Value - UnbiasedTime.Instance.Now();
                if(timeToAd.TotalSeconds < 180)
                {
                    GetCoinsRoulettBar.gameObject.SetActive(true);
                    // Fills over the last 180 seconds. For example, 60 seconds left gives
                    // 40*120/180 = 26.67, floored to 26.
                    GetCoinsRoulettBar.value = Mathf.Floor(40f * (180f - (float)timeToAd.TotalSeconds) / 180f);
                    GetCoinsRoulettBarText.text = timeToAd.Minutes.ToString() + "m.";
                    _animGetCoinsRoulettBar.Play("Appear");
                }
            }
        }

        // In session 5, once a king's chest has been taken, the close button stays hidden so the
        // player finishes the spin.
        if (GameController.PlayerSessionNum == 5 && PlayerPrefs.GetInt("KingsChestNum") > 0) return;
        CloseRouletteHouse.gameObject.SetActive(true);
    }

    /// <summary>
    /// Turns off every roulette-house element at once, without animations.
    /// </summary>
    public void HideRouletteHouseUi(){
        WinNewArmorText.gameObject.SetActive(false);
        SetPriseseButton.gameObject.SetActive(false);
        CloseRouletteHouse.gameObject.SetActive(false);
        RollArrowButton.gameObject.SetActive(false);
        RerollButton.gameObject.SetActive(false);
        GetPriseButton.gameObject.SetActive(false);
        RouletteHouseWindow.gameObject.SetActive(false);
        SetPriseBar.gameObject.SetActive(false);
        GetCoinRoulettButton.gameObject.SetActive(false);
        GetCoinsRoulettBar.gameObject.SetActive(false);
    }

    public void ShowRollButton()
    {
        RollArrowButton.gameObject.SetActive(true);
        _animRollArrowButton.Play("Appear");
    }

    /// <summary>
    /// The reroll button is offered only when a rewarded ad is loaded.
    /// </summary>
    public void RouletteResult(){
        CloseRouletteHouse.gameObject.SetActive(true);
        GetPriseButton.gameObject.SetActive(true);
        _animGetPriseButton.Play("Appear");

        if (!ADManager.IsRewardReady) return;
             RerollButton.gameObject.SetActive(true);
             _animRerollButton.Play("Appear");
    }
#endregion

    #region LandezaWeb
    /// <summary>
    /// Ignores taps for 2 seconds after each one. The coroutine tries the app link, waits 1 second
    /// and opens the web page only if the app was not paused in between.
    /// </summary>
    public void LandezaFB()
    {
        if (!_waitForSwitch)
        {
            StartCoroutine(OpenFacebookPage());
            _waitForSwitch = true;
            Invoke("StopWaitForSwitch", 2f);
    
        }
     }
    void StopWaitForSwitch()
    {
        _waitForSwitch = false;
    }

    IEnumerator OpenFacebookPage()
    {
        Application.OpenURL("fb://profile/FACEBOOK_PAGE_ID");
        yield return new WaitForSeconds(1f);
        // leftApp is set by OnApplicationPause, so a pause during the wait counts as the app link
        // having opened.
        if (leftApp)
        {
            leftApp = false;
        }
        else
        {
           Application.OpenURL("https://www.facebook.com/example-game-page");
        }      
           }
    /// <summary>
    /// Marks that the application was paused, for OpenFacebookPage to check.
    /// </summary>
    void OnApplicationPause()
    {
        leftApp = true;
    }

    public void Landezaweb()
    {
        Application.OpenURL("http://studio.example");
    }

    public void Landezavk()
    {
        Application.OpenURL("http://vk.com/example-game-page");
    }
    #endregion

    /// <summary>
    /// Debounce flag for LandezaFB, cleared by StopWaitForSwitch.
    /// </summary>
    private bool _waitForSwitch;
    private bool leftApp;
   

#region /AboutWindow

    /// <summary>
    /// Raises the settings window with "GoUp" rather than deactivating it, so HideCreditsWindow can
    /// drop it back down.
    /// </summary>
    public void ShowCreditsWindow()
    {
        _settingsWinAnim.Play("GoUp");
        CreditsWindow.gameObject.SetActive(true);
        _animCreditsWin.Play("DropDown");
    }

    public void HideCreditsWindow()
    {
        _settingsWinAnim.Play("DropDown");
        CreditsWindow.gameObject.SetActive(false);
    }
#endregion

#region Language

    public void ShowLanguageWindow()
    {
        LanguageWindow.gameObject.SetActive(true);
        _animLanguageWindow.Play("Apear");
    }

    public void HideLanguageWindow()
    {
        LanguageWindow.gameObject.SetActive(false);
    }

    /// <summary>
    /// Applies and saves the language under "Lang", then reopens settings. ShowSettings also hides
    /// the game-over buttons.
    /// </summary>
    public void SetLanguage(string language)
    {
        LocalizationText.SetLanguage(language);
        PlayerPrefs.SetString("Lang", language);
        LanguageWindow.gameObject.SetActive(false);
        ShowSettings();
    }

#endregion

    /// <summary>
    /// Activates both curtains and plays their appear animations.
    /// </summary>
    public void ShowCurtains()
    {
        TopCurtain.gameObject.SetActive(true);
        BotCurtain.gameObject.SetActive(true);
        _animTopCurtain.Play("Appear");
        _animBotCurtain.Play("Appear");

    }

    /// <summary>
    /// Deactivates the curtains 1 second after the hide animations start.
    /// </summary>
    public void HideCurtains()
    {
        _animTopCurtain.Play("Hide");
        _animBotCurtain.Play("Hide");
        Invoke("DestroyCurtains", 1f);

    }

    void DestroyCurtains()
    {
        TopCurtain.gameObject.SetActive(false);
        BotCurtain.gameObject.SetActive(false);
    }
}
