/*
 * Flying hammer launched by HammerSpell: on Start it is pushed along x by Force and scheduled for
 * destruction after LifeTime seconds. A layer-21 object with a Monster component is killed
 * outright and reported to the owning scroll's Kill. Every layer-21 contact shakes the camera.
 * Layer-29 objects get a Trig message and a hit sound.
 */
using Assets.Scripts.Extentions;
using Assets.Scripts.Player.Weapons;
using Assets.Scripts.Services;
using UnityEngine;

public class HammerSpellProjectile : MonoBehaviour {

    public HammerSpell _scroll;
    public float Force;
    public float LifeTime;
    private Rigidbody2D _rigidbody;
    private Transform _transform;
    private AudioSource _audioSource;

    [SerializeField] private AudioClip _hitSound;

    private void Start () {
        _transform = GetComponent<Transform>();
        _rigidbody = GetComponent<Rigidbody2D>();
        _rigidbody.AddForce(new Vector2(Force, 0));
        _audioSource = GetComponent<AudioSource>();
        CoroutinesHolder.Instance.AfterSeconds(LifeTime, () => {
            Destroy(gameObject);
        });
    }

    private void Update () {
    }

    void OnTriggerEnter2D (Collider2D myTrigger)
    {
        if (myTrigger.gameObject.layer == 21)
        {
            Monster tempMonster = myTrigger.gameObject.GetComponent<Monster>();
            if (tempMonster != null)
            {
                // Death is called with no killer object and WeaponType.None. _scroll must be set
                // before any hit, as HammerSpell.Use does right after instantiating.
                tempMonster.Death(null, true, WeaponType.None);
                _scroll.Kill();
            }
            CameraScript.Shake();
        }

        if (myTrigger.gameObject.layer == 29)
        {
            myTrigger.gameObject.SendMessage("Trig");
            if (!GameData.Settings.IsSoundsTurnedOff) {
                _audioSource.PlayOneShot(_hitSound);
            }
        }
    }
}
