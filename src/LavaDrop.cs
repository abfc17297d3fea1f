/*
 * A lava drop that grows out of its source by scrolling its texture, then falls. Start and
 * ReturnToStart both set the texture offset to -1 and gravity to 0, and schedule the stored
 * gravity scale to return after 70% of _birthtime. Update scrolls the offset during the birth
 * phase. When _lifetime runs out, it deactivates the drop through ReturnToStart.
 */
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using UnityEngine;

public class LavaDrop : MonoBehaviour {

    [SerializeField] private Rigidbody2D _rigidbody2D;
    [SerializeField] private SpriteRenderer _renderer;
    [SerializeField] private float _spriteLength;
    [SerializeField] private float _birthtime;
    [SerializeField] private float _lifetime;
    [SerializeField] private ParticleSystem _lavaSplashParticles;

	private float _birthSpeed;

    [SerializeField] private float _offset;
	[SerializeField] private float _remainingLifetime;
	private Vector3 _startPos;

	private Vector2 _v2y = new Vector2(0,1);
	private Transform _transform;

    private void Start()
	{
        _offset = -1;
        _renderer.material.mainTextureOffset = _v2y * -1;
        // startGravity is read before gravity is zeroed, so the delayed callback restores the
        // inspector value.
        var startGravity = _rigidbody2D.gravityScale;
        MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(_birthtime * 0.7f, 
            () => { _rigidbody2D.gravityScale = startGravity; });
        _rigidbody2D.gravityScale = 0;
        _transform = transform;
        _startPos = _transform.localPosition;
        _remainingLifetime = _lifetime;
        _birthSpeed = 1 / _birthtime;
	}

	void Update ()
	{
	    // The birth phase lasts while elapsed life (_lifetime - _remainingLifetime) is below
	    // _birthtime. With a _birthtime of 0.5, the offset moves 2 per second, from -1 to about 0
	    // over the phase.
	    if (_lifetime - _remainingLifetime < _birthtime)
	    {
	        _offset += _birthSpeed * Time.deltaTime;
            _renderer.material.mainTextureOffset = _v2y * _offset;
	    }
		if ( _remainingLifetime > 0 )
		{
			_remainingLifetime -= Time.deltaTime;
		}
		else 
		{
			ReturnToStart();
		}
	}

	public void ReturnToStart()
	{
		_remainingLifetime = _lifetime;
		_transform.localPosition = _startPos;
		this.gameObject.SetActive(false);
		_rigidbody2D.velocity *= 0;
        // The gravity scale is captured before the reset below sets it to 0.
        var startGravity = _rigidbody2D.gravityScale;
        MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(_birthtime * 0.7f,
            () => { _rigidbody2D.gravityScale = startGravity; });
        _offset = -1;
        _renderer.material.mainTextureOffset = _v2y * _offset;
        _rigidbody2D.gravityScale = 0;

    }

    void OnTriggerEnter2D(Collider2D myTrigger)
    {   
        // A splash plays when the drop enters an object named FallTrigger.
        if (myTrigger.gameObject.name=="FallTrigger")
        {
            _lavaSplashParticles.Play();
        }
    }

}
