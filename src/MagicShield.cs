/*
 * Shield scroll: Cast shows the shield, and Use plays the shield animation, enables its collider,
 * spends energy and starts a five-second limit that ends in Interrupt. Interrupt, whether from
 * that limit or an outside call, cancels the limit, disables the collider and spikes, and hides
 * the shield a second later. Kills made while it is up play a hit sound and count toward the base
 * slow-motion streak.
 */
using System.Collections;
using Assets.Scripts.Services;
using UnityEngine;

public class MagicShield : Scroll {

    private Animator _animator;
    private AudioSource _audioSource;

    [SerializeField] private GameObject _shield;
    [SerializeField] private GameObject _collider;

    [SerializeField] private AudioClip _hitSound;
    [SerializeField] private GameObject _spikes;

    [SerializeField] private ParticleSystem _particles;

    private IEnumerator _useCoroutinePointer;
    private IEnumerator _hideCoroutinePointer;

    protected override void Start () {
        _animator = GetComponent<Animator>();
        _audioSource = GetComponent<AudioSource>();
    }

    public override void Cast () {
        CoroutinesHolder.Stop(ref _hideCoroutinePointer);
        _shield.gameObject.SetActive(true);
        _animator.Play("MagicShieldCast");
        _animator.SetBool("Break", false);
    }

    public override void BreakCast () {
        _animator.SetBool("Break", true);
    }

    public override void Use () {
        _animator.Play("MagicShieldUse");

        // Through the handle, a repeated Use restarts the five seconds and an Interrupt cancels
        // them.
        CoroutinesHolder.AfterSeconds(ref _useCoroutinePointer, 5f, () => {
            Interrupt();
        });

        _collider.gameObject.SetActive(true);
        KillCounter = 0;
        // Energy is spent after the collider is enabled, so the shield goes up even if this use
        // leaves too little energy for the next.
        DecreaseEnergy();
    }

    public override void Interrupt () 
    {
        // Stopping the limit first keeps a manual Interrupt from being followed by a second one
        // when the five seconds run out.
        CoroutinesHolder.Stop(ref _useCoroutinePointer);
        _collider.gameObject.SetActive(false);
        _animator.SetBool("Break", true);
        // A Cast within one second of an Interrupt cancels this hide.
        CoroutinesHolder.AfterSeconds(ref _hideCoroutinePointer, 1f, () => {
            _shield.gameObject.SetActive(false);
        });
        _spikes.gameObject.SetActive(false);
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
