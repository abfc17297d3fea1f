/*
 * A scroll ability that breathes fire from a dragon head. Use spends energy and starts the fire
 * particles, the hit collider and the owner's dragon-breath state. It also arms a timer that calls
 * Interrupt after _useTime seconds, so the breath ends on its own if nothing stops it sooner.
 * Interrupt undoes all of that at once and hides the head one second later. Cast stops that hide
 * timer so a quick recast keeps the head visible.
 */
using System.Collections;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using UnityEngine;
using UnityEngine.Serialization;

public class DragonHeadScroll : Scroll
{
    private Animator _animator;
    private AudioSource _audioSource;

    [SerializeField]
    private GameObject _dragonHead;

    [SerializeField]
    private GameObject _collider;

    [SerializeField]
    private AudioClip _hitSound;

    [SerializeField]
    private ParticleSystem _fire;

    [SerializeField]
    private float _useTime;

    private IEnumerator _hideCoroutinePointer;
    private IEnumerator _useCoroutinePointer;

    protected override void Start()
    {
        _animator = GetComponent<Animator>();
        _audioSource = GetComponent<AudioSource>();
    }

    public override void Cast()
    {
        CoroutinesHolder.Stop(ref _hideCoroutinePointer);
        _dragonHead.gameObject.SetActive(true);
        _animator.Play("DragonHeadV3");
        _animator.SetBool("Break", false);
    }

    public override void BreakCast()
    {
        _animator.SetBool("Break", true);
    }

    public override void Use()
    {
        DecreaseEnergy();
        IsReady = false;
        _animator.Play("DragonHeadFire");
        // An early Interrupt cancels this timer, so it cannot stop a later use.
        CoroutinesHolder.AfterSeconds(ref _useCoroutinePointer, _useTime, () =>
        {
            Interrupt();
        });
        _fire.gameObject.SetActive(true);
        _collider.gameObject.SetActive(true);
        KillCounter = 0;
        UiAudioManager.UiAudioInstance.PlayDragonSound();
        Owner.DragonBreath(true);
    }

    public override void Interrupt()
    {
        CoroutinesHolder.Stop(ref _useCoroutinePointer);
        _collider.gameObject.SetActive(false);
        // The collider and fire stop at once; only the head's hiding is delayed by 1 s, and a Cast
        // within that second cancels it.
        _animator.SetBool("Break", true);

        CoroutinesHolder.AfterSeconds(ref _hideCoroutinePointer, 1f, () =>
        {
            _dragonHead.gameObject.SetActive(false);
        });
        _fire.gameObject.SetActive(false);
        Owner.DragonBreath(false);
        // Ready again only if the remaining energy covers another use.
        if (Energy >= EnergyPerUsage)
        {
            IsReady = true;
        }
    }

    public override void Kill()
    {
        base.Kill();
        if (!GameData.Settings.IsSoundsTurnedOff)
        {
            _audioSource.PlayOneShot(_hitSound);
        }
    }
}
