/*
 * Plays the hero through scene commands and direct calls to check weapons, scrolls and their
 * spells, and the revive offer with its hearts and crowns. StartRun takes a first session through
 * the tutorial's end and the intro into a run, Orc spawns a live monster, and Die fires the death
 * trigger. Revive tests first call PlayFirstSession, which ends a first run in death and writes a
 * session count into PlayerPrefs. A second start then plays a run with that count in force.
 * Scene.Contact and the Hero and Weapons properties let tests cause hits and read state directly
 * instead of waiting on physics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Assets.Scripts;
using Assets.Scripts.Player.Weapons;
using Assets.Scripts.Player.Weapons.Axes;
using Assets.Scripts.Player.Weapons.Bombs;
using Assets.Scripts.Services;
using Assets.Scripts.UI.Weapons;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using PlayerPrefs = UnityEngine.PlayerPrefs;

/// <summary>Weapons (#4), scrolls and spells (#5), revive (#7), then the rules they rest on.</summary>
public class WeaponsTests : IClassFixture<Isolated>
{
    private readonly Isolated _game;

    public WeaponsTests(Isolated game)
    {
        _game = game;
    }

    private static CharacterController Hero
    {
        // Looked up on every use, so it always returns the hero of the current start.
        get { return GameController.PlayerCharacter; }
    }

    private static WeaponsController Weapons
    {
        // Single throws unless exactly one WeaponsController is live, so a missing or duplicate
        // controller fails the test.
        get { return Object.FindObjectsOfType<WeaponsController>().Single(); }
    }

    /// <summary>The first session up to its first run: the tutorial's end, the intro, then Go.</summary>
    private static void StartRun(Scene scene)
    {
        // Each wait lets the next screen appear before it is clicked; the last one lets the run
        // get going.
        foreach (var line in new[] { "wait 1", "trigger Knight(Clone) TutorialEnd", "wait 3", "click GoButton", "wait 2", "click GoButton", "wait 1" })
            scene.Run(line);
    }

    private static Monster Orc(Vector3 position)
    {
        // Loads the Orc prefab from Resources and places it unrotated at position, then advances
        // one frame so it has started before a test touches it.
        var orc = ((GameObject)Object.Instantiate(Resources.Load<GameObject>("Orc"), position, Quaternion.identity)).GetComponent<Monster>();
        Engine.Step(Engine.FrameTime);
        return orc;
    }

    private static void Die(Scene scene)
    {
        scene.Run("trigger Knight(Clone) DeathTrigger");
    }

    /// <summary>A first session's run ends in a death (best score saved), then the saved session count is set.</summary>
    private void PlayFirstSession(int sessions, [CallerMemberName] string test = null)
    {
        _game.Start(scene =>
        {
            StartRun(scene);
            Die(scene);
            scene.Run("wait 3");
            // The count is written after the death so the next start sees it; the revive tests
            // show that 7 brings the revive offer and 6 does not.
            PlayerPrefs.SetInt("PlayerSessionNum", sessions);
        }, test);
    }

    private static string Windows
    {
        // The first line of Scene.Show, which the tests treat as the topmost window.
        get { return Scene.Show().Split('\n')[0]; }
    }

    private static bool ReviveOffered
    {
        // True only when exactly one ReviveOffer is live; none or two both read false.
        get { return Object.FindObjectsOfType<ReviveOffer>().Length == 1; }
    }

    // The jobs, played from the start

    [Fact]
    public void ASkillObjectGivesASwordThatKillsAMonster()
    {
        _game.Start(scene =>
        {
            var deaths = new List<DeathType>();
            // The handler is added before the run so every death's type is recorded; the list must
            // end with exactly one Sword death.
            Monster.Died += (monster, source, type) => deaths.Add(type);
            StartRun(scene);
            scene.Run("trigger Knight(Clone) BlockTrigger");
            scene.Run("collide Knight(Clone) SkillObj");
            Assert.Contains("WeaponName: Sword", Scene.Show());
            scene.Run("tap");
            scene.Run("collide Knight(Clone) Orc(Clone)");
            Assert.Equal(new[] { DeathType.Sword }, deaths);
        });
    }

    [Fact]
    public void AScrollPickedUpIsCastAndItsSpellKills()
    {
        _game.Start(scene =>
        {
            var deaths = 0;
            Monster.Died += (monster, source, type) => deaths++;
            StartRun(scene);
            scene.Run("trigger Knight(Clone) BlockTrigger");
            scene.Run("trigger Knight(Clone) ScrollItem");
            scene.Run("click ScrollButton");
            scene.Run("wait 1.1");
            // The 1.1-second wait lets the cast begin, after which the hero is dashing.
            Assert.True(Hero.IsDashing);
            scene.Run("trigger BreakthroughScroll/_collider Orc(Clone)");
            var scroll = ScrollsController.ScrollsInst.CurScroll;
            Assert.IsType<BreakthroughScroll>(scroll);
            // After one cast and one orc killed, the scroll shows energy 2 and a kill counter of
            // 1.
            Assert.Equal(new[] { 2, 1 }, new[] { scroll.Energy, scroll.KillCounter });
            Assert.Equal(1, deaths);
        });
    }

    [Fact]
    public void TheReviveOfferBringsTheDeadHeroBack()
    {
        PlayFirstSession(7);
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            scene.Run("click GoButton");
            scene.Run("wait 1");
            Die(scene);
            scene.Run("wait 3");
            Assert.True(ReviveOffered);
            // Accepting the offer brings the hero back with the run still started; a tap and one
            // second of running then move it to the right.
            scene.Run("call ReviveOffer.YesButtonOnClick");
            Assert.False(Hero.IsDead);
            Assert.True(GameController.isGameStarted);
            var x = Hero.transform.position.x;
            scene.Run("tap");
            scene.Run("wait 1");
            Assert.True(Hero.transform.position.x > x);
        });
    }

    // Weapons: levels, damage, shields, projectiles, drops, the palette

    [Fact]
    public void ASwordGainsDamageWithItsLevelUpToItsMaximumAndLosesItPutAway()
    {
        _game.Start(scene =>
        {
            StartRun(scene);
            // Four sword-type pickups end at level 3 with damage 3; taking a bomb makes it the
            // active weapon and drops the hero's damage to 0.
            foreach (var skill in new[] { "sword", "longsword", "sword", "sword" }) Hero.SkillObt(skill);
            var sword = Weapons.Single(w => w.Type == WeaponType.Sword);
            Assert.Equal(3, (int)sword.Level);
            Assert.Equal(3f, Hero.Damage);
            Hero.SkillObt("bomb");
            Assert.Equal(WeaponType.Bomb, Weapons.Active.Type);
            Assert.Equal(0f, Hero.Damage);
        });
    }

    [Fact]
    public void ASwordLevelledUpWhilePutAwayGrowsAsInHand()
    {
        _game.Start(scene =>
        {
            StartRun(scene);
            Hero.SkillObt("sword");
            var collider = Weapons.Single(w => w.Type == WeaponType.Sword).GetComponent<CircleCollider2D>();
            var radius = collider.radius;
            Hero.SkillObt("bomb");
            Hero.SkillObt("sword");
            // One level gained while the sword is put away scales its collider radius by 1.12,
            // checked to four decimals, e.g. 1.0 becomes 1.12.
            Assert.Equal(radius * 1.12f, collider.radius, 4);
        });
    }

    [Fact]
    public void ARaisedShieldStopsAKnifeButNotABombBlast()
    {
        _game.Start(scene =>
        {
            StartRun(scene);
            var orc = Orc(Hero.transform.position + new Vector3(8f, 0f, 0f));
            // The orc stands 8 units ahead with its shield up, and the knife's contact leaves its
            // HitPoints at 1.
            orc.ShieldOn = true;
            Hero.SkillObt("throwingknife");
            scene.Run("tap");
            scene.Run("wait 0.6");
            Scene.Contact(Object.FindObjectsOfType<ThrowingKnifeShellScript>().First().gameObject, orc.gameObject, true);
            Assert.Equal(1f, orc.HitPoints);
            orc.transform.position = Hero.transform.position + new Vector3(2f, 0f, 0f);
            Hero.SkillObt("bomb");
            scene.Run("tap");
            Scene.Contact(Hero.gameObject, orc.gameObject, false);
            // After the orc is moved 2 units ahead, the bomb's blast plus 1.5 seconds kill it
            // despite the shield.
            scene.Run("wait 1.5");
            Assert.True(orc.IsDead);
        });
    }

    [Fact]
    public void AnAxeIsThrownAgainOnlyOnceTheLastIsBack()
    {
        _game.Start(scene =>
        {
            StartRun(scene);
            Hero.SkillObt("throwingaxe");
            scene.Run("tap");
            // The second tap comes 0.2 seconds after the first, while that axe is out, so only one
            // axe flies; two seconds later none is left and a tap throws again.
            scene.Run("wait 0.2");
            scene.Run("tap");
            scene.Run("wait 0.5");
            Assert.Single(Object.FindObjectsOfType<AxeProjectile>());
            scene.Run("wait 2");
            Assert.Empty(Object.FindObjectsOfType<AxeProjectile>());
            scene.Run("tap");
            Assert.Single(Object.FindObjectsOfType<AxeProjectile>());
        });
    }

    [Fact]
    public void StandingOnAMonsterDropsOneBombAJump()
    {
        _game.Start(scene =>
        {
            StartRun(scene);
            Hero.SkillObt("bomb");
            // The orc stands one unit under the hero; two contacts before the next frame still
            // drop only one bomb.
            var orc = Orc(Hero.transform.position - new Vector3(0f, 1f, 0f));
            Scene.Contact(Hero.gameObject, orc.gameObject, false);
            Scene.Contact(Hero.gameObject, orc.gameObject, false);
            Engine.Step(Engine.FrameTime);
            Assert.Single(Object.FindObjectsOfType<DroppableBomb>());
        });
    }

    [Fact]
    public void OnlyWeaponsObtainedLeaveDebrisAndKnivesThree()
    {
        _game.Start(scene =>
        {
            StartRun(scene);
            Hero.SkillObt("sword");
            Hero.SkillObt("throwingknife");
            Hero.WeaponDrop();
            // A sword and a knife dropped leave four WastedWeapon pieces, and the knife accounts
            // for three of them.
            Assert.Equal(4, Object.FindObjectsOfType<WastedWeapon>().Length);
        });
    }

    [Fact]
    public void APaletteSlotSelectsItsWeaponFromTheThirdLevel()
    {
        _game.Start(scene =>
        {
            StartRun(scene);
            // Only active buttons inside weapon slots are counted, since includeInactive is false.
            Func<Button[]> buttons = () => Object.FindObjectsOfType<WeaponSlot>().SelectMany(s => s.GetComponentsInChildren<Button>(false)).ToArray();
            Hero.SkillObt("throwingaxe");
            Hero.SkillObt("throwingaxe");
            Hero.SkillObt("bomb");
            // Axes at level 2 give no slot button; a third axe pickup brings level 3, and its
            // single button then switches back from the bomb to the axe.
            Assert.Empty(buttons());
            Hero.SkillObt("throwingaxe");
            Hero.SkillObt("bomb");
            buttons().Single().onClick.Invoke();
            Assert.Equal(WeaponType.Axe, Weapons.Active.Type);
        });
    }

    // Scrolls: energy, readiness, the cast, the spells, the kill streak

    [Fact]
    public void AScrollCastsUntilItsEnergyIsSpent()
    {
        _game.Start(scene =>
        {
            StartRun(scene);
            // Scroll 4 is given directly; each 1.5-second wait lets a cast finish, three casts
            // leave it ready, and the fourth spends its energy to 0.
            Hero.PickUpScroll(4);
            var scroll = ScrollsController.ScrollsInst.CurScroll;
            for (var i = 0; i < 3; i++)
            {
                Assert.True(scroll.IsReady);
                scene.Run("click ScrollButton");
                scene.Run("wait 1.5");
            }
            Assert.False(scroll.IsReady);
            scene.Run("click ScrollButton");
            scene.Run("wait 1.5");
            Assert.Equal(0, scroll.Energy);
        });
    }

    [Fact]
    public void AHeroKilledWhileCastingKeepsTheScrollsEnergy()
    {
        _game.Start(scene =>
        {
            StartRun(scene);
            Hero.PickUpScroll(1);
            scene.Run("click ScrollButton");
            Die(scene);
            scene.Run("wait 4");
            var scroll = ScrollsController.ScrollsInst.CurScroll;
            // A death during the cast sets the scroll's Animator Break parameter, yet its energy
            // stays at 3.
            Assert.Equal(true, scroll.GetComponent<Animator>().Parameters["Break"]);
            Assert.Equal(3, scroll.Energy);
        });
    }

    [Fact]
    public void EachSpellKillsTheMonstersItsPartTouches()
    {
        _game.Start(scene =>
        {
            StartRun(scene);
            // Pairs scroll ids 2 to 8 with the part whose contact kills; id 5 has no fixed path,
            // so its HammerSpellProjectile is found by type.
            foreach (var (id, part) in new[] { (2, "DiveScroll/_collider"), (3, "DragonHeadScroll/_collider"), (4, "GreatSwordScroll/_sword"), (5, null), (6, "HasherScroll/_collider"), (7, "MagicShield/_collider"), (8, "GreatHelm/_collider") })
            {
                Hero.PickUpScroll(id);
                scene.Run("click ScrollButton");
                scene.Run("wait 1.1");
                var orc = Orc(Hero.transform.position + new Vector3(3f, 0f, 0f));
                Scene.Contact(part == null ? Object.FindObjectsOfType<HammerSpellProjectile>().Single().gameObject : Scene.Find(part), orc.gameObject, true);
                Assert.True(orc.IsDead, part);
                Assert.Equal(1, ScrollsController.ScrollsInst.CurScroll.KillCounter);
                // Six seconds let the spell end before the next scroll is picked up.
                scene.Run("wait 6");
            }
        });
    }

    [Fact]
    public void ADragonsFireCutShortByADivesLandingBurnsItsFullTimeWhenUsedAgain()
    {
        _game.Start(scene =>
        {
            StartRun(scene);
            Hero.PickUpScroll(2);
            scene.Run("click ScrollButton");
            scene.Run("wait 1.1");
            // Still diving, the hero picks up the dragon's head and breathes fire; the landing ends the fire early.
            Hero.PickUpScroll(3);
            scene.Run("click ScrollButton");
            scene.Run("wait 1.1");
            var fire = Scene.Find("DragonHeadScroll/_collider");
            // A new Ground object one unit below the hero supplies the landing contact.
            var ground = new GameObject("Ground");
            ground.transform.position = Hero.transform.position - new Vector3(0f, 1f, 0f);
            Scene.Contact(Hero.gameObject, ground, false);
            scene.Run("wait 0.1");
            // The landing turns the fire off within 0.1 seconds; when the scroll is cast again,
            // the fire is still on after 3 seconds, so the earlier cut did not shorten this use.
            Assert.False(fire.activeSelf);
            scene.Run("click ScrollButton");
            scene.Run("wait 3");
            Assert.True(fire.activeSelf);
        });
    }

    [Fact]
    public void ThreeKillsOfOneSpellSlowTimeDownForAMoment()
    {
        _game.Start(scene =>
        {
            StartRun(scene);
            Hero.PickUpScroll(4);
            scene.Run("click ScrollButton");
            scene.Run("wait 1.1");
            for (var i = 0; i < 3; i++)
                Scene.Contact(Scene.Find("GreatSwordScroll/_sword"), Orc(Hero.transform.position + new Vector3(3f + i, 0f, 0f)).gameObject, true);
            scene.Run("wait 0.15");
            // 0.15 seconds later time runs at 0.2; after three more seconds it is back to 1, and
            // the next cast resets the kill counter to 0.
            Assert.Equal(0.2f, Time.timeScale);
            scene.Run("wait 3");
            Assert.Equal(1f, Time.timeScale);
            scene.Run("click ScrollButton");
            scene.Run("wait 1.1");
            Assert.Equal(0, ScrollsController.ScrollsInst.CurScroll.KillCounter);
        });
    }

    // Revive: hearts, the buy-hearts window, crowns, the unlock round

    [Fact]
    public void EachHeartRevivalTakesAHeartThatComesBackWithTime()
    {
        PlayFirstSession(7);
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            scene.Run("click GoButton");
            scene.Run("wait 1");
            // Five hearts at the start; the two heart revivals below leave 4, then 3.
            Assert.Equal(5, HeartsPanel.Instance.RequestHearts());
            // A heart revival closes the offer: the next death offers again, and the game over shows the hearts left.
            for (var hearts = 4; hearts >= 3; hearts--)
            {
                Die(scene);
                scene.Run("wait 3");
                Assert.True(ReviveOffered);
                scene.Run("call HeartsPanel.Revive");
                Assert.False(Hero.IsDead || ReviveOffered);
                Assert.Equal(hearts, HeartsPanel.Instance.RequestHearts());
            }
            Die(scene);
            scene.Run("wait 3");
            scene.Run("call ReviveOffer.NoButtonOnClick");
            scene.Run("wait 3");
            Assert.Contains("HeartsPanel/_count: 3", Scene.Show());
            // A timer at 29 minutes and some seconds means one heart is recovering over half an
            // hour, matching the 1800 seconds a heart takes further below.
            Assert.Matches("HeartsPanel/_timer: 29:[0-9]{2}", Scene.Show());
            // A heart taken on the game-over screen leaves it, so the next game over shows the hearts again.
            scene.Run("click HeartsPanel/_heart");
            Die(scene);
            scene.Run("wait 3");
            scene.Run("call ReviveOffer.NoButtonOnClick");
            scene.Run("wait 3");
            Assert.Contains("HeartsPanel/_count: 2", Scene.Show());
            Assets.Scripts.Services.PlayerPrefs.SetDateTime("HeartRecovery", DateTime.Now.AddSeconds(1000));
            // 1000 seconds is less than one 1800-second heart, so only one heart is missing,
            // giving 4; a recovery time already past gives all 5.
            Assert.Equal(4, HeartsPanel.Instance.RequestHearts());
            Assets.Scripts.Services.PlayerPrefs.SetDateTime("HeartRecovery", DateTime.Now.AddSeconds(-1));
            Assert.Equal(5, HeartsPanel.Instance.RequestHearts());
        });
    }

    [Fact]
    public void WithoutAHeartTheBuyWindowOpensAndRestoresThemForItsPriceInCrowns()
    {
        PlayFirstSession(7);
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            scene.Run("click GoButton");
            scene.Run("wait 1");
            // A recovery time 5 × 1800 seconds away empties the panel to 0 hearts, so Revive
            // cannot bring the hero back and opens the buy window.
            Assets.Scripts.Services.PlayerPrefs.SetDateTime("HeartRecovery", DateTime.Now.AddSeconds(5 * 1800));
            Assert.Equal(0, HeartsPanel.Instance.RequestHearts());
            Die(scene);
            scene.Run("wait 3");
            scene.Run("call HeartsPanel.Revive");
            Assert.True(Hero.IsDead);
            Assert.Single(Object.FindObjectsOfType<BuyHeartsConfirmationWindow>());
            // 29 crowns fall short of the price and change nothing; 30 buy all five hearts, leave
            // 0 crowns and close the window.
            GameData.Resources.Crowns.Value = 29;
            scene.Run("call BuyHeartsConfirmationWindow.Buy");
            Assert.Contains("NotEnoughCrownsScreen", Windows);
            Assert.Equal(0, HeartsPanel.Instance.RequestHearts());
            GameData.Resources.Crowns.Value = 30;
            scene.Run("call BuyHeartsConfirmationWindow.Buy");
            Assert.Equal(new[] { 0, 5 }, new[] { (int)GameData.Resources.Crowns.Value, HeartsPanel.Instance.RequestHearts() });
            Assert.Empty(Object.FindObjectsOfType<BuyHeartsConfirmationWindow>());
        });
    }

    [Fact]
    public void TheReviveOfferWaitsForItsUnlockRound()
    {
        // Six sessions is one too few for the offer, so the death goes straight to the game-over
        // screen.
        PlayFirstSession(6);
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            scene.Run("click GoButton");
            scene.Run("wait 1");
            Die(scene);
            scene.Run("wait 3");
            Assert.False(ReviveOffered);
            Assert.Contains("GameOverScreen", Windows);
        });
    }

    [Fact]
    public void AfterTheFreeReviveTheOfferCostsCrownsAndNoEndsTheRun()
    {
        PlayFirstSession(7);
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            scene.Run("click GoButton");
            scene.Run("wait 1");
            // With 9 crowns the first revive is free; the second needs 10, so it fails, leaves 9
            // and opens the crowns screen, and with 10 it succeeds at 10 - 10 = 0.
            GameData.Resources.Crowns.Value = 9;
            for (var i = 0; i < 2; i++)
            {
                Die(scene);
                scene.Run("wait 3");
                scene.Run("call ReviveOffer.YesButtonOnClick");
            }
            Assert.True(Hero.IsDead);
            Assert.Equal(9, (int)GameData.Resources.Crowns.Value);
            Assert.Contains("NotEnoughCrownsScreen", Windows);
            GameData.Resources.Crowns.Value = 10;
            scene.Run("call ReviveOffer.YesButtonOnClick");
            Assert.False(Hero.IsDead);
            Assert.Equal(0, (int)GameData.Resources.Crowns.Value);
            Die(scene);
            scene.Run("wait 3");
            // Declining the next offer closes it and ends the run on the game-over screen.
            scene.Run("call ReviveOffer.NoButtonOnClick");
            Assert.False(ReviveOffered);
            Assert.Contains("GameOverScreen", Windows);
        });
    }
}
