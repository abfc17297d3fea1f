using Assets.Scripts.Services;
using UnityEngine;

/// <summary>
/// Spiked shield scroll: Use turns the damaging collider on for five seconds.
/// </summary>
public class MagicShield : Scroll {

    private Animator _animator;
    private AudioSource _audioSource;

    [SerializeField] private GameObject _shield;
    [SerializeField] private GameObject _collider;

    [SerializeField] private AudioClip _hitSound;
    [SerializeField] private GameObject _spikes;

    [SerializeField] private ParticleSystem _particles;

    protected override void Start () {
        _animator = GetComponent<Animator>();
        _audioSource = GetComponent<AudioSource>();
    }

    public override void Cast () {
        _shield.gameObject.SetActive(true);
        _animator.Play("MagicShieldCast");
        _animator.SetBool("Break", false);
    }

    public override void BreakCast () {
        _animator.SetBool("Break", true);
    }

    public override void Use () {
        _animator.Play("MagicShieldUse");

        // Not stored in a handle, so each Use queues its own Interrupt five seconds later that
        // cannot be cancelled.
        CoroutinesHolder.Instance.AfterSeconds(5f, () => {
            Interrupt();
        });

        _collider.gameObject.SetActive(true);
        KillCounter = 0;
        DecreaseEnergy();
    }

    public override void Interrupt () 
    {
        _collider.gameObject.SetActive(false);
        _animator.SetBool("Break", true);
        // This hide cannot be cancelled either; a Cast within one second of an Interrupt can have
        // its shield switched off by it.
        CoroutinesHolder.Instance.AfterSeconds(1f, () => {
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
