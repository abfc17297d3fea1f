/*
 * A scroll ability built around two axes. Cast shows both and plays the cast animation. Use spends
 * energy, plays the slash, makes the owner dive, plays its sound when sounds are on and enables
 * the hit collider. Interrupt ends the attack: it shakes the camera, disables the collider, swaps
 * the two axes for ghost-axe copies at shifted positions with set rotations, then hides the real
 * axes. No timers are kept, so the axes come back only on the next Cast.
 */
using Assets.Scripts.Services;
using UnityEngine;

public class DiveScroll : Scroll
{
    private Animator _animator;
    private AudioSource _audioSource;

    [SerializeField]
    private GameObject _leftaxe;

    [SerializeField]
    private GameObject _rightaxe;

    [SerializeField]
    private Vector2 _diveForce;

    [SerializeField]
    private GameObject _collider;

    [SerializeField]
    private GhostAxeScript _ghostAxe;

    [SerializeField]
    private Quaternion _leftGhostAxeRotation;

    [SerializeField]
    private Quaternion _rightGhostAxeRotation;

    [SerializeField]
    private Vector3 _leftGhostAxeShift;

    [SerializeField]
    private Vector3 _righGhostAxeShift;

    [SerializeField]
    private AudioClip _hitSound;

    protected override void Start()
    {
        _animator = GetComponent<Animator>();
        _audioSource = GetComponent<AudioSource>();
    }

    public override void Cast()
    {
        _leftaxe.gameObject.SetActive(true);
        _rightaxe.gameObject.SetActive(true);
        _animator.Play("DiveScrollCast");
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
        _animator.Play("DiveScrollSlash");
        Owner.Dive();
        if (!GameData.Settings.IsSoundsTurnedOff)
        {
            _audioSource.Play();
        }
        _collider.gameObject.SetActive(true);
        KillCounter = 0;
    }

    public override void Interrupt()
    {
        CameraScript.Shake();
        _collider.gameObject.SetActive(false);
        // Each ghost copies its axe's local scale, but its rotation comes from the configured
        // value rather than from the axe. It removes itself after its own timeout.
        GhostAxeScript leftAxe = Instantiate(_ghostAxe, _leftaxe.transform.position + _leftGhostAxeShift, Quaternion.identity);
        GhostAxeScript rightAxe = Instantiate(_ghostAxe, _rightaxe.transform.position + _righGhostAxeShift, Quaternion.identity);

        leftAxe.gameObject.transform.localScale = _leftaxe.transform.localScale;
        rightAxe.gameObject.transform.localScale = _rightaxe.transform.localScale;

        leftAxe.gameObject.transform.rotation = _leftGhostAxeRotation;
        rightAxe.gameObject.transform.rotation = _rightGhostAxeRotation;

        _leftaxe.gameObject.SetActive(false);
        _rightaxe.gameObject.SetActive(false);
        // Same readiness rule as Use left it: ready again only when energy still covers a use.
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
