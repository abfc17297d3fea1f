/*
 * Greatsword scroll: Cast shows the sword and plays its cast animation, and BreakCast signals the
 * animator to break off. Use spends energy, plays the slash and hides the sword one second later.
 * A new Cast cancels a pending hide through the shared handle, so casting again soon after a slash
 * keeps the sword visible. Each kill plays a hit sound on top of the base kill count.
 */
using System.Collections;
using Assets.Scripts.Services;
using UnityEngine;

public class GreatSwordScroll : Scroll {

    private Animator _animator;
    private AudioSource _audioSource;

    [SerializeField] private GameObject _sword;
    [SerializeField] private AudioClip _hitSound;

    IEnumerator _hideCoroutinePointer;

    protected override void Start () {
        _animator = GetComponent<Animator>();
        _audioSource = GetComponent<AudioSource>();
    }

    public override void Cast () {
        CoroutinesHolder.Stop(ref _hideCoroutinePointer);
        _sword.gameObject.SetActive(true);
        _animator.Play("GreatSwordCast");
        _animator.SetBool("Break", false);
    }

    public override void BreakCast () {
        _animator.SetBool("Break", true);
    }

    public override void Use () {
        DecreaseEnergy();
        _animator.Play("GreatSwordSlash");
        CoroutinesHolder.AfterSeconds(ref _hideCoroutinePointer, 1f, () => {
            _sword.gameObject.SetActive(false);
        });
        // Camera shake and swing sound come 0.1 seconds after the slash starts.
        CoroutinesHolder.Instance.AfterSeconds(0.1f, () =>
        {
            CameraScript.Shake();
            if (!GameData.Settings.IsSoundsTurnedOff)
            {
                _audioSource.Play();
            }
        });

        // The kill streak restarts with each slash, so the base slow-motion needs three kills from
        // one use.
        KillCounter = 0;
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
