/*
 * A bridge block that plays its DropDown animation on request and emits a 50-particle lava splash
 * _timer seconds later. ReturnToStart switches the animator back to Idle.
 */
using UnityEngine;

public class LavaBridgeBlockScript : MonoBehaviour 
{

	public Vector3 _startPos;
	private Quaternion _startRotation;
	private Animator _animator;

	[SerializeField] private ParticleSystem _particles;
	[SerializeField] private float _timer;
	private float _curTimer;

    void Awake()
	{
		_animator = GetComponent<Animator> ();
	}

	void Start () 
	{
		
	}

	void Update () 
	{
		// A _curTimer above zero means a splash is pending, and counting stops once it reaches
		// zero.
		if (_curTimer > 0)
		{
			_curTimer -= Time.deltaTime;
			if (_curTimer <= 0)
			{
				LavaSplash ();
			}
		}
	}

	public void DropDown()
	{
		_animator.Play ("DropDown");
		_curTimer = _timer;
	}

	public void ReturnToStart()
	{
		_animator.Play ("Idle");
	}

	private void LavaSplash()
	{
		_particles.Emit (50);
	}
}
