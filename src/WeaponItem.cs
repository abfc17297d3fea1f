/*
 * Pickup that cycles through random weapon sprites every 0.8 s, with each scheduled callback
 * queuing the next. When an object on layer 16 touches it, it picks a random weapon type from the
 * player's available types other than None. It then raises the static Opened event with that type
 * converted to an acquirable object type.
 */
using System;
using System.Linq;
using Assets.Scripts.DailyQuests;
using Assets.Scripts.Extentions;
using Assets.Scripts.Player.Weapons;
using Assets.Scripts.Services;
using UnityEngine;
using Random = UnityEngine.Random;

public class WeaponItem : MonoBehaviour
{
    public static event Action<CharacterController, AcquirableObjectType> Opened;
    [SerializeField] private string[] _weapons;
    [SerializeField] private Sprite[] _weaponSprites;

    void Start()
    {
        ChangeSprite();
    }

    private void ChangeSprite()
    {
        GetComponent<SpriteRenderer>().sprite = _weaponSprites[UnityEngine.Random.Range(0, _weaponSprites.Length)];
        CoroutinesHolder.Instance.AfterSeconds(.8f, () =>
        {
            ChangeSprite();
        });
    }

    void Update()
    {
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.layer == 16)
        {
            var weaponTypes = GameController.PlayerCharacter.AvailableWeaponTypes
                .Where(type => type != WeaponType.None)
                .ToList();

            Opened.SafeInvoke(GameController.PlayerCharacter, 
                weaponTypes[Random.Range(0, weaponTypes.Count())].ToAcquirableObjectType());
        }
    }
}
