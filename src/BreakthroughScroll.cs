/*
 * A lion-head scroll ability. Cast shows the head and plays the cast animation, and BreakCast sets
 * the animator's Break flag. Use spends energy, enables the hit collider and calls the owner's
 * Breakthrough. Interrupt winds everything down on two delayed timers. Kill adds a hit sound, when
 * sounds are on, to the base kill handling.
 */
using System.Collections;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using UnityEngine;

public class BreakthroughScroll : Scroll
{
    private Animator _animator;
    private AudioSource _audioSource;

    [SerializeField]
    private GameObject _lionHead;

    [SerializeField]
    private GameObject _collider;

    [SerializeField]
    private AudioClip _hitSound;
    [SerializeField]
    private AudioClip _roarSound;

    [SerializeField]
    private float _dashSpeed;

    private IEnumerator _hideCoroutinePointer;
    private IEnumerator _breakCoroutinePointer;

    protected override void Start()
    {
        _animator = GetComponent<Animator>();
        _audioSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Cancels a pending hide and break from an earlier Interrupt so the lion head stays visible for
    /// the new cast.
    /// </summary>
    public override void Cast()
    {
        CoroutinesHolder.Stop(ref _hideCoroutinePointer);
        CoroutinesHolder.Stop(ref _breakCoroutinePointer);
        _lionHead.gameObject.SetActive(true);
        _animator.Play("BreakthroughCast");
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
        _animator.Play("BreakthroughUse");
        _collider.gameObject.SetActive(true);
        Owner.Breakthrough();
        KillCounter = 0;
    }

    public override void Interrupt()
    {
        // The collider stays live for 0.2 s after Interrupt, then it and the Break flag switch
        // off; the head hides only at 1 s.
        CoroutinesHolder.AfterSeconds(ref _breakCoroutinePointer, 0.2f, () =>
        {

            _collider.gameObject.SetActive(false);
            _animator.SetBool("Break", true);
        });
        CoroutinesHolder.AfterSeconds(ref _hideCoroutinePointer, 1f, () =>
        {
            _lionHead.gameObject.SetActive(false);
        });
        // Readiness returns only if the energy left covers another use; otherwise IsReady stays
        // false, as Use set it.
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
