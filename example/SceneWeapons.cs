// The weapons', scrolls' and revive's scene values: the pickups in the level blocks, the projectiles'
// flight, the spells' damaging parts, the scroll button, the revive offer and the hearts' dialog.
using System.Linq;
using Assets.Scripts.Player.Weapons.Axes;
using Assets.Scripts.Player.Weapons.Bombs;
using Assets.Scripts.Tutorial;
using UnityEngine;
using UnityEngine.UI;

public partial class Scene
{
    partial void BuildWeapons()
    {
        // Monsters are on layer 21, where the axes, the hammer and the spells look for them.
        foreach (var monster in new[] { "Orc", "ShieldOrc", "ArmedOrc", "Boss" }) Resources.Load<GameObject>(monster).layer = 21;

        var axe = Resources.Load<GameObject>("AxeProjectile").GetComponent<AxeProjectile>();
        axe.VertForce = 800f;
        axe.Acceleration = 40f;
        axe.Damage = 1f;
        Set(axe, "_attackDistance", 6f);
        Float(axe);
        var knife = Resources.Load<GameObject>("Knife").GetComponent<ThrowingKnifeShellScript>();
        knife.Speed = 20f;
        knife.LifeTime = 1f;
        var throwable = Resources.Load<GameObject>("ThrowableBomb").GetComponent<ThrowableBomb>();
        foreach (var bomb in new BombProjectile[] { throwable, Resources.Load<GameObject>("DroppableBomb").GetComponent<DroppableBomb>() })
            Set(bomb, "_transform", bomb.transform);
        Set(throwable, "_applicableForce", new Vector2(200f, 0f));
        Float(throwable);

        // Each regular level block holds a skill object, a weapon pickup, a scroll and a stone block of two hits.
        var level = (LevelController)_sceneObjects[typeof(LevelController)];
        foreach (var block in level.LevelBlocksListPrefs.Skip(1))
        {
            var skill = Placeholder("SkillObj", block.transform).AddComponent<SkillObjScript>();
            skill.Skill = "sword";
            skill.transform.localPosition = new Vector3(3f, 1f, 0f);
            var weapon = Placeholder("WeaponItem", block.transform).AddComponent<WeaponItem>();
            weapon.transform.localPosition = new Vector3(8f, 1f, 0f);
            Set(weapon, "_weaponSprites", new[] { Resources.Load<Sprite>("WeaponItemAxe"), Resources.Load<Sprite>("WeaponItemBomb") });
            Placeholder("ScrollItem", block.transform).AddComponent<ScrollItem>().transform.localPosition = new Vector3(13f, 1f, 0f);
            var boulder = Placeholder("Boulder", block.transform).AddComponent<BoulderScript>();
            boulder.transform.localPosition = new Vector3(17f, 0f, 0f);
            Set(boulder, "_hitPoints", 2);
            Set(boulder, "_boulderParts", Enumerable.Range(0, 4).Select(i =>
            {
                var part = Placeholder("BoulderPart", boulder.transform).AddComponent<BoulderPartScript>();
                part.VertForce = 200f;
                part.MaxLifeTime = 1f;
                return part;
            }).ToArray());
        }

        // A spell's damaging part kills the monsters it touches and counts them on its scroll.
        var scrolls = (ScrollsController)_sceneObjects[typeof(ScrollsController)];
        foreach (var scroll in scrolls.AllScrolls.Skip(1))
        {
            var part = Placeholder(scroll is GreatSwordScroll ? "_sword" : "_collider", scroll.transform);
            part.SetActive(false);
            Set(part.AddComponent<GreatSwordBladeTrigger>(), "_scroll", scroll);
            Set(scroll, scroll is GreatSwordScroll ? "_sword" : "_collider", part);
        }
        Set(scrolls.AllScrolls.OfType<DragonHeadScroll>().Single(), "_useTime", 3f);
        var hammer = Prefab<HammerSpellProjectile>("HammerProjectile");
        hammer.LifeTime = 2f;
        Set(scrolls.AllScrolls.OfType<HammerSpell>().Single(), "_hammerProjectilePref", hammer);
        // The scroll interface's button casts the scroll.
        var scrollButton = Placeholder("ScrollButton", _sceneObjects[typeof(ScrollInterface)].transform);
        Set(_sceneObjects[typeof(ScrollInterface)], "_scrollButton", scrollButton.AddComponent<Button>());
        Set(scrollButton.AddComponent<ScrollButton>(), "_button", scrollButton.GetComponent<Button>());

        // Revive: the offer waits hidden for the game over; no heart left opens the buy-hearts window.
        _sceneObjects[typeof(ReviveOffer)].gameObject.SetActive(false);
        Set(_sceneObjects[typeof(ReviveOffer)], "_revivePrice", 10);
        Set(_sceneObjects[typeof(HeartsPanel)], "_buyHeartsConfirmationDialog", _sceneObjects[typeof(BuyHeartsConfirmationWindow)].gameObject);
        Set(_sceneObjects[typeof(BuyHeartsConfirmationWindow)], "_recoverPrice", 30);
        // The hearts panel's heart revives for a heart and its plus opens the buy-hearts window when none is left: the revive tutorial's buttons.
        var tutorial = _sceneObjects[typeof(TutorialController)];
        var hearts = (HeartsPanel)_sceneObjects[typeof(HeartsPanel)];
        var heart = Wired(hearts.transform, "_heart", hearts.Revive);
        var plusHearts = Wired(hearts.transform, "_plusHearts", hearts.BuyHearts);
        Set(hearts, "_heart", heart.gameObject);
        Set(hearts, "_plusHearts", plusHearts.gameObject);
        Set(tutorial, "_useHeartButton", heart);
        Set(tutorial, "_openHeartsPanelButton", plusHearts);
    }
}
