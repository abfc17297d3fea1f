/*
 * A debris piece that Shot flings and ReturnToStar puts back. Shot zeroes the piece's velocity,
 * enables its collider, and pushes it with a random sideways force, an upward force of 400 to 900
 * and a random spin.
 */
using UnityEngine;


public class BoulderPartScript : MonoBehaviour 
{

	public float VertForce;
	public float LifeTime;
	private float LifeTimer;
	/// <summary>
	/// Upper bound for the random LifeTime picked in Shot. FixedUpdate compares LifeTime against
	/// LifeTimer.
	/// </summary>
	public float MaxLifeTime;

	[SerializeField] private bool _isBloodCube;

	private Vector3 _startPos;
	private Transform _transform;
	private Rigidbody2D _rigidbody;

	private Vector3 _v2x = new Vector2(1,0);
	private Vector3 _v2y = new Vector2(0,1);
	private BoxCollider2D _boxCollider;
  
    private void Awake()
    {

    }

	private void Start () 
	{
		_transform = this.transform;
		_startPos = transform.position;
		this._rigidbody = GetComponent<Rigidbody2D>();
		this._boxCollider = GetComponent<BoxCollider2D> ();
	}



	private void FixedUpdate()
	{
		LifeTimer += Time.deltaTime;
		if ( LifeTimer > LifeTime )
		{
		}
	}

	public void Shot()
	{
		// Shot can be called before this object's Start has run, so the rigidbody is fetched here
		// if it is missing.
		if (_rigidbody==null)
		{
            SetRigidBody();
		}
		_boxCollider.enabled = true;
		_rigidbody.velocity *= 0;
		LifeTime = Random.Range(0.1f, MaxLifeTime);
		float horizontalShotPower=0;
        if (!_isBloodCube)
        {
            // Normal parts get a sideways push in the range ±VertForce, while blood cubes use a
            // fixed ±400.
            horizontalShotPower = Random.Range(-VertForce, VertForce);
        }
        else
        {
            horizontalShotPower = Random.Range(-400, 400);
        }
        var verticalShotPower = Random.Range(400, 900);

        // The random spread is applied along x and the 400–900 push along y, so parts fly upward.
        _rigidbody.AddForce(_v2x * horizontalShotPower + _v2y * verticalShotPower);
		_rigidbody.AddTorque(Random.Range(-50,50));
	}

	void ReturnToStar() {
		_transform.position = _startPos;
		LifeTimer = 0;
		_rigidbody.velocity *= 0;
		this.gameObject.SetActive (false);
	}

    private void SetRigidBody()
    {
        _rigidbody = GetComponent<Rigidbody2D>();
    }

    void OnEnable()
    {
        // _transform is set in Start, so the first enable skips the reset. Any later enable
        // restores the start position, clears the timer and velocity, and deactivates the object
        // again.
        if (_transform!=null)
        {
            ReturnToStar();
        }
    }

}
