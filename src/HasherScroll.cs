/*
 * Hasher scroll that swings for a fixed time: Use spends energy, shows the axes, trails and damage
 * collider, and schedules Interrupt two seconds later. Interrupt turns the collider and trails off
 * at once, plays the stop animation and hides the axes after another second. Both delayed actions
 * go through handles, so a new Cast cancels a pending hide and OnDestroy cancels both.
 */
using System.Collections;
using Assets.Scripts.Services;
using UnityEngine;

public class HasherScroll : Scroll {

    [SerializeField] private GameObject _axes;
    [SerializeField] private GameObject _trails;
    [SerializeField] private GameObject _collider;
    [SerializeField] private AudioClip _hitSound;

    IEnumerator _interruptPointer;
    IEnumerator _hidePointer;

    private Animator _animator;
    private AudioSource _audioSource;

    protected override void Start()
    {
        _animator = GetComponent<Animator>();
        _audioSource = GetComponent<AudioSource>();
    }

    public override void Use()
    {
        DecreaseEnergy();
        _axes.gameObject.SetActive(true);
        _animator.Play("HasherSwing");
        // Through the handle, a second Use within two seconds restarts the countdown instead of
        // adding another.
        CoroutinesHolder.AfterSeconds(ref _interruptPointer, 2f, () =>
        {
            Interrupt();
        });
        KillCounter = 0;
        _collider.gameObject.SetActive(true);
        _trails.gameObject.SetActive(true);
        KillCounter = 0;
    }

    public override void Cast()
    {
        CoroutinesHolder.Stop(ref _hidePointer);
        _axes.gameObject.SetActive(true);
        _animator.Play("HasherCast");
        _animator.SetBool("Break", false);
    }

    public override void BreakCast()
    {
        _animator.SetBool("Break", true);
    }

    public override void Kill () 
    {
        base.Kill();
        if (!GameData.Settings.IsSoundsTurnedOff)
        {
            _audioSource.PlayOneShot(_hitSound);
        }
    }

    public override void Interrupt()
    {
        // The collider goes off at once so the swing stops killing, while the axes stay visible
        // for one more second.
        _collider.gameObject.SetActive(false);
        CoroutinesHolder.AfterSeconds(ref _hidePointer, 1f, () =>
        {
            _axes.gameObject.SetActive(false);
        });
        _trails.gameObject.SetActive(false);
        _animator.Play("HasherFStop");
    }
    private void OnDestroy()
    {
        // The auto-stop and the hide are cancelled so they cannot touch a destroyed object.
        CoroutinesHolder.Stop(ref _interruptPointer);
        CoroutinesHolder.Stop(ref _hidePointer);
    }

}
