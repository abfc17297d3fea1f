/*
 * Hammer scroll that charges before it can strike: Cast shows the hammer and starts a timer that
 * Update advances, and once the timer passes CastTimeout, SetReady turns on the collider. Use
 * spends energy, hides the hammer and launches a HammerSpellProjectile that holds a reference back
 * to this scroll, so its kills are counted here. BreakCast and Interrupt both turn the collider
 * off. Interrupt also hides the hammer after a one-second delay that a following Cast cancels.
 */
using System.Collections;
using Assets.Scripts.Services;
using UnityEngine;

public class HammerSpell : Scroll {

    private Animator _animator;
    private AudioSource _audioSource;

    [SerializeField] private GameObject _hammer;
    [SerializeField] private HammerSpellProjectile _hammerProjectilePref;
    [SerializeField] private GameObject _collider;
    [SerializeField] private AudioClip _hitSound;

    private float _castTimer;
    private bool _isCast;
    private bool _isCastReady;

    IEnumerator _hideCoroutinePointer;

    protected override void Start () {
        _animator = GetComponent<Animator>();
        _audioSource = GetComponent<AudioSource>();
    }

    private void Update () {
        if (_isCast)
        {
            _castTimer += Time.deltaTime;
        }

        // SetReady clears _isCast, so it runs once per cast; with CastTimeout 0.5 the collider
        // turns on in the first frame after half a second of charging.
        if (_isCast && _castTimer > CastTimeout)
        {
            SetReady();
        }
    }

    public override void Cast () {
        CoroutinesHolder.Stop(ref _hideCoroutinePointer);
        _hammer.gameObject.SetActive(true);
        _animator.Play("HammerCast");
        _animator.SetBool("Break", false);
        _isCast = true;
        _castTimer = 0f;
    }

    public override void BreakCast () {
        _animator.SetBool("Break", true);
        // Stops the charge and disarms the collider even if SetReady had already armed it.
        _isCast = false;
        _castTimer = 0f;
        _collider.gameObject.SetActive(false);
    }

    private void SetReady () {
        _isCast = false;
        _castTimer = 0f;
        _collider.gameObject.SetActive(true);
    }

    public override void Use () {
        DecreaseEnergy();
        // IsReady is cleared outright here, not only when energy runs short as in DecreaseEnergy,
        // so Use needs RestoreEnergy before the scroll is ready again.
        IsReady = false;
        _collider.gameObject.SetActive(false);
        _animator.Play("HammerIdle");
        // The projectile spawns one unit lower on z than the scroll and is told which scroll to
        // report kills to.
        HammerSpellProjectile tempProjectile = Instantiate(_hammerProjectilePref, transform.position + new Vector3(0f, 0f, -1f), _hammerProjectilePref.transform.rotation);
        tempProjectile._scroll = this;
        _hammer.gameObject.SetActive(false);
        _isCastReady = false;
        KillCounter = 0;
    }

    public override void Interrupt () {
        _collider.gameObject.SetActive(false);
        _animator.SetBool("Break", true);
        CoroutinesHolder.AfterSeconds(ref _hideCoroutinePointer, 1f, () => {
            _hammer.gameObject.SetActive(false);
        });
    }
    public override void Kill () 
    {
        base.Kill();
        if (!GameData.Settings.IsSoundsTurnedOff)
        {
            _audioSource.PlayOneShot(_hitSound);
        }
    }
}
