/*
 * A great-helm scroll ability. Use spends energy, enables the hit collider and schedules Interrupt
 * five seconds later. Interrupt turns the collider off, flags the break animation and hides the
 * helm after one second, unless a new Cast stops that hide first.
 */
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using UnityEngine;

public class GreatHelm : Scroll
{
	private Animator _animator;
	private AudioSource _audioSource;

	[SerializeField]
	private GameObject _greatHelm;

	[SerializeField]
	private GameObject _collider;

	[SerializeField]
	private AudioClip _hitSound;

	[SerializeField]
	private GameObject _darkness;

	[SerializeField]
	private ParticleSystem _particles;

	private System.Collections.IEnumerator _hideCoroutinePointer;

	protected override void Start()
	{
		_animator = GetComponent<Animator>();
		_audioSource = GetComponent<AudioSource>();
	}

	public override void Cast()
	{
		CoroutinesHolder.Stop(ref _hideCoroutinePointer);
		_greatHelm.gameObject.SetActive(true);
		_animator.Play("GreatHelmCast");
		_animator.SetBool("Break", false);
	}

	public override void BreakCast()
	{
		_animator.SetBool("Break", true);
	}

	public override void Use()
	{
		IsReady = false;
		_animator.Play("GreatHelmUse");
		// Ends the use after 5 s by calling Interrupt, which also restores readiness when energy
		// allows.
		CoroutinesHolder.Instance.AfterSeconds(5, () => { Interrupt(); });
		_collider.gameObject.SetActive(true);
		DecreaseEnergy();
		KillCounter = 0;
	}

	public override void Interrupt()
	{
		_collider.gameObject.SetActive(false);
		_animator.SetBool("Break", true);
		CoroutinesHolder.AfterSeconds(ref _hideCoroutinePointer, 1f, () =>  { _greatHelm.gameObject.SetActive(false); });		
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
